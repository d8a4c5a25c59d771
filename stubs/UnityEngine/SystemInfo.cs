// Stand-in for Unity's UnityEngine.SystemInfo (plain values from this machine) and UnityEngine.CrashReport (no reports).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		private static string _id;

		// a stable hex hash of the machine id (or, without one, the machine and user names)
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (_id == null)
				{
					string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : System.Environment.MachineName + "/" + System.Environment.UserName;
					_id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
				}
				return _id;
			}
		}

		public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " PC"; } }

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public sealed class CrashReport
	{
		public readonly DateTime time;
		public readonly string text;

		public static CrashReport[] reports { get { return new CrashReport[0]; } }
	}
}

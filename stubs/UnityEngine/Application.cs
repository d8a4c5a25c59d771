// Stand-in for Unity's UnityEngine.Application (platform and language as the host sets them, persistentDataPath from the
// UNITY_PERSISTENT_DATA_PATH environment variable or a folder under the user's home, OpenURL recorded, Quit logged) and the
// RuntimePlatform / SystemLanguage enums.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Application
	{
		internal static RuntimePlatform _platform = DesktopPlatform();
		internal static SystemLanguage _systemLanguage = SystemLanguage.English;

		private static RuntimePlatform DesktopPlatform()
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
			return RuntimePlatform.LinuxPlayer;
		}

		public static RuntimePlatform platform { get { return _platform; } }
		public static SystemLanguage systemLanguage { get { return _systemLanguage; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always "1.0" here, whereas Unity returns the version set in the player settings.
		/// </summary>
		public static string version { get { return "1.0"; } }

		public static string persistentDataPath
		{
			get
			{
				string path = System.Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".local", "share", "unity-standin");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Nothing is opened here, unlike Unity, which hands the URL to the system; the URL is only
		/// recorded and logged.
		/// </summary>
		public static void OpenURL(string url)
		{
			StandIn.OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}
		/// <summary>
		/// Only logs and the program keeps running, whereas Unity's player would close.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Russian = 30, Ukrainian = 38,
		ChineseSimplified = 40, ChineseTraditional = 41
	}
}

// Stand-in for Unity's UnityEngine.Debug: log calls write to stdout (System.Console).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
		public static void LogWarning(object message) { System.Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { System.Console.WriteLine("[Error] " + message); }
		public static void LogException(Exception exception) { System.Console.WriteLine("[Exception] " + exception); }
	}
}

// Stand-in for UnityEngine.Debug (Unity engine): logs to standard output; errors and exceptions are also recorded for the host.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("WARNING: " + message); }
		public static void LogError(object message) {
			Console.WriteLine("ERROR: " + message);
			EngineHost.Errors.Add("" + message);
		}
		public static void LogException(Exception exception) {
			Console.WriteLine("EXCEPTION: " + exception);
			EngineHost.Errors.Add(exception.ToString());
		}
	}
}

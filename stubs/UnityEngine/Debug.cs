// Stand-in for Unity's Debug: every line goes to Host.Log.
using System;
using System.Linq;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Host.Log?.Invoke(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { Log("warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Log("error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }

		// The stack trace without the frames of the reflection call that ran the method.
		public static void LogException(Exception exception)
		{
			var frames = (exception.StackTrace ?? "").Split('\n').Select(l => l.TrimEnd())
				.Where(l => !l.TrimStart().StartsWith("at System.Reflection.") && !l.TrimStart().StartsWith("at InvokeStub_"));
			Log("exception: " + exception.GetType().FullName + ": " + exception.Message + "\n" + string.Join("\n", frames));
		}
	}
}

// Stands in for Unity's engine: UnityEngine.Debug (to the console; errors are also kept for the host).
using System;

namespace UnityEngine
{
	public class Debug
	{
		/// <summary>
		/// Log and LogWarning print only when the host turns console logging on, unlike Unity,
		/// which always logs them.
		/// </summary>
		public static void Log(object message)
		{
			if (PlayerHost.logToConsole)
				Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			if (PlayerHost.logToConsole)
				Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) { PlayerHost.ReportError("Error: " + message); }

		public static void LogException(Exception exception) { PlayerHost.ReportError(exception.ToString()); }
	}
}

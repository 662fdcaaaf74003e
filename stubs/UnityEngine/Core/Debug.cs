// Stand-in for UnityEngine.Debug: log lines go to standard error and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write(LogType.Log, string.Format(format, args));
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Write(LogType.Warning, string.Format(format, args));
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			Write(LogType.Error, string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception);
		}

		/// <summary>
		/// Break does nothing here, unlike Unity, where it pauses the editor.
		/// </summary>
		public static void Break()
		{
		}

		private static void Write(LogType type, object message)
		{
			string text = message != null ? message.ToString() : "Null";
			Console.Error.WriteLine("[" + type + "] " + text);
			Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
		}
	}
}

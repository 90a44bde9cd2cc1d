// Stand-in for UnityEngine.Debug: log lines go to standard output and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }

		static void Write(object message, LogType type)
		{
			string _text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? _text : type + ": " + _text);
			Application.RaiseLog(_text, type);
		}
	}
}

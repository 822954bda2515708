// Stand-in for the Unity engine: UnityEngine.Debug (log lines go to the console's error stream, so the Host's
// screen output on standard output stays clean; every line is also raised to Application's log callbacks).
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Debug
	{
		internal static event Action<string, string, LogType> LogMessage;

		private static readonly object s_pLock = new object();

		public static void Log(object message)
		{
			Write(LogType.Log, message, null);
		}

		public static void Log(object message, Object context)
		{
			Write(LogType.Log, message, context);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message, null);
		}

		public static void LogWarning(object message, Object context)
		{
			Write(LogType.Warning, message, context);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message, null);
		}

		public static void LogError(object message, Object context)
		{
			Write(LogType.Error, message, context);
		}

		public static void LogException(Exception exception)
		{
			LogException(exception, null);
		}

		public static void LogException(Exception exception, Object context)
		{
			string sMessage = exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message;
			string sStack = exception == null ? "" : (exception.StackTrace ?? "");
			Emit(LogType.Exception, sMessage, sStack);
		}

		private static void Write(LogType eType, object message, Object context)
		{
			string sMessage = message == null ? "Null" : message.ToString();
			// Errors carry the caller's stack, as the player's log callback receives it.
			string sStack = eType == LogType.Log || eType == LogType.Warning ? "" : new StackTrace(2, true).ToString();
			Emit(eType, sMessage, sStack);
		}

		private static void Emit(LogType eType, string sMessage, string sStack)
		{
			lock (s_pLock)
			{
				switch (eType)
				{
					case LogType.Log:
						Console.Error.WriteLine(sMessage);
						break;
					case LogType.Exception:
						Console.Error.WriteLine("[Exception] " + sMessage + Environment.NewLine + sStack);
						break;
					default:
						Console.Error.WriteLine("[" + eType + "] " + sMessage);
						break;
				}
			}
			Action<string, string, LogType> pHandler = LogMessage;
			if (pHandler != null)
			{
				pHandler(sMessage, sStack, eType);
			}
		}
	}
}

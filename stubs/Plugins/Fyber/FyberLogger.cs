// Stand-in for the Fyber SDK for Unity: FyberPlugin.FyberLogger, the SDK's own log, off unless enabled.
using UnityEngine;

namespace FyberPlugin
{
	public static class FyberLogger
	{
		private static bool s_bEnabled;

		public static void EnableLogging(bool shouldLog)
		{
			s_bEnabled = shouldLog;
		}

		internal static void Log(string sMessage)
		{
			if (s_bEnabled)
				Debug.Log("Fyber: " + sMessage);
		}
	}
}

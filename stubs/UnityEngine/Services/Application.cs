// Stand-in for the Unity engine: UnityEngine.Application as a desktop player reports it.
// A licence check is never passed (the check is available and genuine is false); OpenURL only logs;
// Quit asks the host loop to end.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static LogCallback s_pRegisteredCallback;
		[System.ThreadStatic]
		private static bool s_bDispatching;
		private static int s_iTargetFrameRate = -1;

		static Application()
		{
			Debug.LogMessage += DispatchLogMessage;
		}

		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool genuine
		{
			get { return false; }
		}

		public static bool genuineCheckAvailable
		{
			get { return true; }
		}

		public static string persistentDataPath
		{
			get { return EngineHost.PersistentDataPath; }
		}

		// The player's bundle id (Unity: PlayerSettings); the Host may replace it.
		public static string bundleIdentifier { get; set; } = "com.Company.ProductName";

		public static bool runInBackground { get; set; }

		public static int targetFrameRate
		{
			get { return s_iTargetFrameRate; }
			set { s_iTargetFrameRate = value; }
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			EngineHost.Quit();
		}

		public static void LoadLevel(string name)
		{
			SceneManager.LoadScene(name);
		}

		// Unity keeps one registered callback; registering again replaces it.
		public static void RegisterLogCallback(LogCallback handler)
		{
			s_pRegisteredCallback = handler;
		}

		internal static void Reset()
		{
			s_pRegisteredCallback = null;
			logMessageReceived = null;
			s_iTargetFrameRate = -1;
			runInBackground = false;
		}

		// A message logged from inside a callback is not handed to the callbacks again (as in Unity).
		private static void DispatchLogMessage(string sCondition, string sStackTrace, LogType eType)
		{
			if (s_bDispatching)
				return;

			s_bDispatching = true;
			try
			{
				LogCallback pRegistered = s_pRegisteredCallback;
				if (pRegistered != null)
					pRegistered(sCondition, sStackTrace, eType);

				LogCallback pEvent = logMessageReceived;
				if (pEvent != null)
					pEvent(sCondition, sStackTrace, eType);
			}
			finally
			{
				s_bDispatching = false;
			}
		}
	}
}

// Stand-in for the Unity service: UnityEngine.CrashLog.CrashReporting. No crash reports are sent; Init
// keeps its arguments so a run can show them.
namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static string cloudProjectId { get; private set; }
		public static string appVersion { get; private set; }
		public static string userMetadata { get; private set; }

		public static void Init(string cloudProjectId, string appVersion = "", string userMetadata = "")
		{
			CrashReporting.cloudProjectId = cloudProjectId;
			CrashReporting.appVersion = appVersion;
			CrashReporting.userMetadata = userMetadata;
		}
	}
}

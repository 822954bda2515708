// Stand-in for the Unity service: UnityEngine.Analytics.AnalyticsResult.
namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		TooManyItems,
		InvalidData
	}
}

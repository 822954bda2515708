// Stand-in for the GameAnalytics SDK for Unity: GameAnalyticsSDK.GAErrorSeverity.
namespace GameAnalyticsSDK
{
	public enum GAErrorSeverity
	{
		Undefined,
		Debug,
		Info,
		Warning,
		Error,
		Critical
	}
}

// Stand-in for the GameAnalytics SDK for Unity: GameAnalyticsSDK.GAProgressionStatus.
namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	}
}

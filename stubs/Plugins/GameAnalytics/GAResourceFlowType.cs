// Stand-in for the GameAnalytics SDK for Unity: GameAnalyticsSDK.GAResourceFlowType (a resource gained or
// spent).
namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}
}

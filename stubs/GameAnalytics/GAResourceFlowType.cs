// Stand-in for the GameAnalytics SDK's resource flow direction.
namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Sink
	}
}

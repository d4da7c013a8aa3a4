// Stand-in for the GameAnalytics SDK's progression status.
namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Start,
		Complete,
		Fail
	}
}

using GameAnalyticsSDK;

/// <summary>
/// Sends the game's own statistics to analytics.
/// </summary>
public class StatsHandler
{
	public void LogIAPConvert(IAPConvertType iType, string iNote)
	{
		GameAnalytics.NewDesignEvent("IAP:Convert:" + iType + (string.IsNullOrEmpty(iNote) ? string.Empty : ":" + iNote));
	}
}

// Stand-in for the GameAnalytics SDK's main class: hands events on to the game's GA_* event classes or the wrapper.
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void NewDesignEvent(string iEventName)
		{
			GA_Design.NewEvent(iEventName);
		}

		public static void NewBusinessEventGooglePlay(string iCurrency, int iAmount, string iItemType, string iItemId, string iCartType, string iReceipt, string iSignature)
		{
			GA_Wrapper.AddBusinessEventGooglePlay(iCurrency, iAmount, iItemType, iItemId, iCartType, iReceipt, iSignature);
		}
	}
}

// Stand-in for the GameAnalytics SDK's native wrapper: instead of sending, keeps each event as one readable line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameAnalyticsSDK.Wrapper
{
	public static class GA_Wrapper
	{
		public static List<string> events = new List<string>();

		public static void AddDesignEvent(string iEventID, float iEventValue)
		{
			Add("design", iEventID, iEventValue);
		}

		public static void AddDesignEvent(string iEventID)
		{
			Add("design", iEventID);
		}

		public static void AddProgressionEvent(GAProgressionStatus iStatus, string iProgression01, string iProgression02, string iProgression03)
		{
			Add("progression", iStatus, iProgression01, iProgression02, iProgression03);
		}

		public static void AddProgressionEventWithScore(GAProgressionStatus iStatus, string iProgression01, string iProgression02, string iProgression03, int iScore)
		{
			Add("progression", iStatus, iProgression01, iProgression02, iProgression03, iScore);
		}

		public static void AddResourceEvent(GAResourceFlowType iFlowType, string iCurrency, float iAmount, string iItemType, string iItemId)
		{
			Add("resource", iFlowType, iCurrency, iAmount, iItemType, iItemId);
		}

		// The receipt and signature would go to the SDK's validation; the line notes only whether they came.
		public static void AddBusinessEventGooglePlay(string iCurrency, int iAmount, string iItemType, string iItemId, string iCartType, string iReceipt, string iSignature)
		{
			Add("business", iCurrency, iAmount, iItemType, iItemId, iCartType, string.IsNullOrEmpty(iReceipt) ? "noReceipt" : "receipt");
		}

		// Parts joined with ':', levels given as null left out.
		private static void Add(params object[] iParts)
		{
			events.Add(string.Join(":", iParts.Where(p => p != null).Select(p => Convert.ToString(p, CultureInfo.InvariantCulture))));
		}
	}
}

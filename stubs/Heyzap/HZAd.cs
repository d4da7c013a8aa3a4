// Stand-in for what the Heyzap SDK's interstitial and incentivized ads share: Fetch makes one ad available, Show plays it
// (nothing is shown). T is the ad class, so each keeps its own listener and ad.
namespace Heyzap
{
	public class HZAd<T>
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		private static AdDisplayListener listener;
		private static bool available;

		public static void SetDisplayListener(AdDisplayListener iListener)
		{
			listener = iListener;
		}

		public static void Fetch()
		{
			available = HeyzapAds.started;
			Tell(available ? "available" : "fetch_failed");
		}

		// A shown ad is used up; the SDK then fetches the next one.
		public static void Show()
		{
			if (!available)
			{
				Tell("failed");
				return;
			}
			available = false;
			Tell("show");
			Tell("hide");
			Fetch();
		}

		private static void Tell(string iAdState)
		{
			if (listener != null)
				listener(iAdState, "default");
		}
	}
}

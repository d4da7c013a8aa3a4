// Stand-in for the Heyzap SDK's video ad: Fetch makes one available (nothing is shown).
namespace Heyzap
{
	public class HZVideoAd
	{
		private static bool available;

		public static void Fetch()
		{
			available = HeyzapAds.started;
		}
	}
}

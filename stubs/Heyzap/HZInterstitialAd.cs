// Stand-in for the Heyzap SDK's interstitial ad; it works as HZAd.
namespace Heyzap
{
	public class HZInterstitialAd : HZAd<HZInterstitialAd>
	{
	}
}

// Stand-in for the Heyzap SDK's incentivized (rewarded video) ad; it works as HZAd.
namespace Heyzap
{
	public class HZIncentivizedAd : HZAd<HZIncentivizedAd>
	{
	}
}

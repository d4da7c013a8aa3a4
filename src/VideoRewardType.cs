/// <summary>
/// What a rewarded video pays: nothing, coins or diamonds; None is the default.
/// </summary>
public enum VideoRewardType
{
	None,
	Coins,
	Diamonds
}

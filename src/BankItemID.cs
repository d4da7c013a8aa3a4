/// <summary>
/// None, then six coin packs, six diamond packs, and a free coin and a free diamond.
/// </summary>
public enum BankItemID
{
	None,
	Coins1,
	Coins2,
	Coins3,
	Coins4,
	Coins5,
	Coins6,
	Diamonds1,
	Diamonds2,
	Diamonds3,
	Diamonds4,
	Diamonds5,
	Diamonds6,
	FreeCoin,
	FreeDiamond
}

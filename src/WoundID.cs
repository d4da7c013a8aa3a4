/// <summary>
/// The kinds of wound a hit can leave; None is 0, the default.
/// </summary>
public enum WoundID
{
	None,
	Cut,
	Bruise,
	Swollen,
	Burn
}

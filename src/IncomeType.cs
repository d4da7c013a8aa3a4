/// <summary>
/// Source of a currency change; the coin slot's charge uses None.
/// </summary>
public enum IncomeType
{
	None,
	Ads,
	IAP,
	Crown
}

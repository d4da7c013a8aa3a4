/// <summary>
/// Where a purchase was started from; HUD store clicks pass Store.
/// </summary>
public enum IAPConvertType
{
	Store,
	FundingPanel,
	Restore
}

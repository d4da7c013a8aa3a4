/// <summary>
/// Tabs the HUD menu can open to; Store shows the bank items.
/// </summary>
public enum HUDTab
{
	Store
}

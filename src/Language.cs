/// <summary>
/// Text keys whose names match entries in Localization's English table.
/// </summary>
public enum Language
{
	HUD_Free,
	HUD_Offer,
	HUD_Next
}

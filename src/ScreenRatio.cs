/// <summary>
/// A screen shape the game tells apart; iPad is the only value.
/// </summary>
public enum ScreenRatio
{
	iPad
}

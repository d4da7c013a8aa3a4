public enum ScreenRatio
{
	iPad,
	iPhone
}

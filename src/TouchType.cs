public enum TouchType
{
	OnBegan,
	// RainArrowsWeaponManager tests this name for the same touch start the other managers call OnBegan.
	OnBeganTouch = OnBegan,
	OnMoved,
	OnEnded
}

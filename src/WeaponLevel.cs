public enum WeaponLevel
{
	One = 0,
	Two = 1
}

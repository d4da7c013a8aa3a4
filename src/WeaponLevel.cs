/// <summary>
/// Only Two, equal to 1, is named; WeaponManager casts its level index here.
/// </summary>
public enum WeaponLevel
{
	Two = 1
}

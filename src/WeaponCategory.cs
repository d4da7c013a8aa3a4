/// <summary>
/// Declares no named members, so any value of it comes from a cast.
/// </summary>
public enum WeaponCategory
{
}

/// <summary>
/// A gun that fires its weapon as a projectile on each shot; the firing is GunWeaponManager's.
/// </summary>
public class FlakcannonWeaponManagerScript : GunWeaponManager
{
}

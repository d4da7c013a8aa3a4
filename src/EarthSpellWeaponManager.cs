/*
 * Replaces the throw: the weapon punches, and launch vector and force go unused.
 */
using UnityEngine;

public class EarthSpellWeaponManager : WeaponManager
{
	protected override void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
	{
        (iWeaponScript as EarthSpellWeaponScript).doPunch();
    }
}

/*
 * Overrides LaunchWeapon with an empty body, so launching through this manager does nothing.
 */
using UnityEngine;

public class CupidWeaponManagerScript : WeaponManager
{
    protected override void LaunchWeapon(WeaponScript iWeaponScript,
	                                     Vector3 iLaunchVector, 
	                                     float iLaunchForce,
	                                     bool iTapToAutoAim)
    {
    }
}

using UnityEngine;

/// <summary>
/// A bullet: the base first-hit handling, then the bullet is gone.
/// </summary>
public class GunWeaponScript : WeaponScript
{
	protected override void OnCollisionEnter( Collision iCollision )
	{
		base.OnCollisionEnter( iCollision );
		DestroyWeapon();
	}
}

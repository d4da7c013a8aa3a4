using UnityEngine;

/// <summary>
/// A bomb: it blows up on its first contact (the base hit handling: boss damage, explosion effect,
/// push and detonation) and is gone.
/// </summary>
public class BombBombWeaponScript : WeaponScript
{
	protected override void OnCollisionEnter( Collision iCollision )
	{
		base.OnCollisionEnter( iCollision );
		DestroyWeapon();
	}
}

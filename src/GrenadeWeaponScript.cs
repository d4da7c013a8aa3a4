using UnityEngine;

/// <summary>
/// A grenade: its first contact sets off a blast that hurts the boss once when a body part is in
/// the radius, pushes and detonates what is near, and removes the grenade.
/// </summary>
public class GrenadeWeaponScript : WeaponScript
{
	protected override void OnCollisionEnter( Collision iCollision )
	{
		if ( !hasCollided )
		{
			hasCollided = true;
			DoExplosionWithDamage( explosionRadius, explosionForce, explosionUpwardMult, theTransform.position );
		}
	}
	
	public virtual void DoExplosionWithDamage( float iRadius, float iPower, float iUpwardMult, Vector3 iPosition )
	{
		BodyPart hitPart = null;
		foreach ( Collider col in Physics.OverlapSphere( iPosition, iRadius ) )
		{
			if ( hitPart == null && col != null )
			{
				hitPart = col.gameObject.GetComponent<BodyPart>();
			}
		}
		
		if ( hitPart != null )
		{
			SendBossDamage( hitPart );
		}
		DoExplosion( hitPart != null ? GetExplosionPrefabOnBoss() : GetExplosionPrefabOnWall(), iPower, explosionTorque, iRadius, iUpwardMult, iPosition );
		DestroyWeapon();
	}
}

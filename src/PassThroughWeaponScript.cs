using UnityEngine;

/// <summary>
/// A weapon that passes through the boss (trigger collider): a body part it enters or stays in is
/// hurt, at most once every hitCoolDown seconds.
/// </summary>
public class PassThroughWeaponScript : WeaponScript
{
	public float hitCoolDown = 0.5f;
	
	protected float nextHitTime;
	
	public virtual void OnTriggerEnter( Collider iCollider )
	{
		if ( iCollider.gameObject.tag == GHConst.TAG_BODY_PART && Time.time >= nextHitTime )
		{
			nextHitTime = Time.time + hitCoolDown;
			SendBossDamage( iCollider );
			DoExplosion( GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, iCollider.transform.position );
			GHTool.PlaySound( collideBossSounds, theTransform.position );
		}
	}
	
	public virtual void OnTriggerStay( Collider iCollider )
	{
		OnTriggerEnter( iCollider );
	}
}

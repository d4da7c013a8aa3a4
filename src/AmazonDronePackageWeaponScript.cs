/*
 * Explodes a dropped package on its first collision of any kind. It spawns the level's explosion
 * prefab and plays sounds. When explosionForce exceeds 1, it also pushes rigidbodies in the
 * radius, damages boss Face parts and detonates objects. It then destroys the package.
 */
using UnityEngine;

public class AmazonDronePackageWeaponScript : WeaponScript
{
	public GameObject[] explosionPrefab = new GameObject[2];
	
	protected override void OnCollisionEnter( Collision iCollision )
	{
		if (!hasCollided)
		{
			DoExplosion(transform.position);
		}
		
		hasCollided = true;
	}
	
	public override void DoExplosion( Vector3 iPosition )
	{
		// The passed position is ignored; the blast is centred on the package itself.
		DoExplosionWithDamage(explosionRadius, explosionForce, explosionUpwardMult, gameObject.transform.position);
	}
	
	public virtual void DoExplosionWithDamage( float iRadius, float iPower, float iUpwardMult, Vector3 iPosition )
	{
		Vector3 explosionPos = iPosition;
		
		if ( explosionPSInFrontOfBoss )
		{
			explosionPos.z = -0.54f;
		}
		
		if ( explosionPrefab[weaponLevelInInt] != null )
		{
			Instantiate( explosionPrefab[weaponLevelInInt], explosionPos, Quaternion.identity );
		}
		
		if ( explosionSounds.Length > 0 )
		{
			GHTool.PlaySound( explosionSounds, transform.position );
		}
		
		// The gate reads the field explosionForce, while the push uses iPower;
		// ForceMode.Acceleration makes the push independent of mass.
		if ( explosionForce > 1f )
		{
			Collider[] colliders = Physics.OverlapSphere(iPosition, iRadius);
		
			foreach (Collider col in colliders) {
				if (!col)
					continue;
				
				BodyPart bodyPart = col.gameObject.GetComponent<BodyPart>();
				
				if ( bodyPart != null && bodyPart.bodyPartType == BodyPartType.Face )
				{
					SendBossDamage(bodyPart);
				}
				
				if (col.rigidbody)
				{
					col.rigidbody.AddExplosionForce(iPower, iPosition, iRadius, iUpwardMult, ForceMode.Acceleration);
					col.rigidbody.AddTorque(0, 0, explosionTorque);
				}
				
				if ( canDetonateOtherObject )
				{
					DetonateObject( col.gameObject );
				}
			}
		}

		DestroyWeapon();
	}
}

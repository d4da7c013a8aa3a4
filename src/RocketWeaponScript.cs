/*
 * A rocket that explodes on any collision, or when DoExplosion is called, always at its own
 * position. DoExplosionWithDamage spawns the level's explosion prefab. If explosionForce exceeds
 * 1, it damages, severs, pushes and may detonate every collider within the radius. It then shakes
 * the camera, detaches the smoke trail to fade and remove itself after 2 seconds, and destroys the
 * rocket.
 */
using UnityEngine;

public class RocketWeaponScript : ArrowWeaponScript
{
	public	GameObject		smokeRemainPS;	

	public GameObject[]	explosionPrefab = new GameObject[2];
	
	// For removing limbs
	public float[] chanceToSeverLimbsOnHit = new float[2];

    protected override void OnCollisionEnter( Collision iCollision )
    {
        DoExplosionWithDamage(explosionRadius , explosionForce, explosionUpwardMult , gameObject.transform.position);	
    }
	
    public override void DoExplosion( Vector3 iPosition )
    {
        DoExplosionWithDamage(explosionRadius , explosionForce, explosionUpwardMult , gameObject.transform.position);	
    }	
	
	public virtual void DoExplosionWithDamage( float iRadius, float iPower, float iUpwardMult, Vector3 iPosition )
	{
		Vector3 position = iPosition;
        if (explosionPSInFrontOfBoss)
        {
            // Pins the effect to a fixed depth instead of the rocket's own z.
            position.z = -0.54f;
        }
		


        // The whole damage pass sits inside this check, so a level with no explosion prefab only
        // shakes the camera and destroys the rocket.
        if (explosionPrefab[weaponLevelInInt] != null)
        {
            Instantiate(explosionPrefab[weaponLevelInInt], position, Quaternion.identity);
			
			// add explosion sound
			if(explosionSounds.Length > 0)
			{
				GHTool.PlaySound(explosionSounds, transform.position);
			}


            if (explosionForce > 1)
            {
                Collider[] hitColliders = Physics.OverlapSphere(iPosition, iRadius);

                foreach (Collider objHit in hitColliders)
                {
                    // Skips colliders that Unity reports as destroyed.
                    if (!objHit)
                        continue;
					
					BodyPart bp = objHit.gameObject.GetComponent<BodyPart>();
					if(bp != null)
					{
						// Boss body parts take damage. Other body parts can only be severed in
						// rated-R mode, with the level's chance; for example, 0.3 severs about 30%
						// of the time.
						if(bp.bodyPartType == BodyPartType.BOSS_BODY)
						{
							SendBossDamage(bp);
						}
						else if (
							GameModel.IsRatedR() && 
							Random.value < chanceToSeverLimbsOnHit[weaponLevelInInt]) 
						{
							// do limb removing
							PlayScene.instance.GetBoss().SeverBossLimb(bp.gameObject);
						}
					}

                    if (objHit.rigidbody)
                    {
                        objHit.rigidbody.AddExplosionForce(iPower, iPosition, iRadius, iUpwardMult);
                    }

                    if (canDetonateOtherObject)
                    {
                        DetonateObject(objHit.gameObject);
                    }
                }
            }
        }
		
        PlayScene.instance.mainCameraScript.shakeCamera(0.115f, 0.007f);
		
		if(smokeRemainPS != null)
		{
			// Unparenting keeps the trail alive after the rocket is destroyed; stopping emission
			// lets the particles already emitted fade out.
			smokeRemainPS.transform.parent = null;
			smokeRemainPS.particleSystem.enableEmission = false;
			destroyThisTimed removeScript = smokeRemainPS.AddComponent<destroyThisTimed>();
			removeScript.destroyTime = 2f;
		}

        DestroyWeapon();		
	}
}

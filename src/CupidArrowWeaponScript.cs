/*
 * Makes a cupid arrow stick into whichever boss body part or wall it touches first, then deals
 * damage and applies an explosion, with a small chance of a reaction animation.
 */
using UnityEngine;

public class CupidArrowWeaponScript : WeaponScript
{
    protected void OnTriggerEnter(Collider iCollider)
    {
        // A null parent means the arrow has not stuck yet; once parented it ignores further
        // triggers.
        if(transform.parent == null)
        {
            if(iCollider.gameObject.tag == GHConst.TAG_BODY_PART || iCollider.gameObject.tag == GHConst.TAG_WALL)
            {
                 // Removing the rigidbody and collider lets the arrow ride along with its new
                 // parent.
                 Destroy(rigidbody);
                 Destroy(collider);
            
                transform.parent = iCollider.gameObject.transform;
			
				Vector3 pos = transform.localPosition;
				pos.z = 0.03f;
				transform.localPosition = pos;
                
                 // 4% of hits dazzle the boss, and a fifth of those also dance first, about 0.8%
                 // overall.
                 if(UnityEngine.Random.value < 0.04f) {
                    if(UnityEngine.Random.value < 0.2f) {
                        PlayScene.instance.GetCurrentBoss().PlayDance1Action();
                    }
                     PlayScene.instance.GetCurrentBoss().PlayDazzledAction();
                 }
                
                 SendBossDamage(iCollider, false);
                
                 float finalExplosionTorque = explosionTorque;
                 
                 // The torque sign follows which side of the boss body the arrow landed on.
                 if(PlayScene.instance.GetBossBodyTransform().position.x > transform.position.x)
                 {
                     finalExplosionTorque *= -1; 
                 }
               
                GHTool.PlaySound(collideBossSounds[0]);
                DoExplosion(
                    explosionPSOnBossPrefab[0],
                    explosionForce,
                    finalExplosionTorque, 
                    explosionRadius, 
                    explosionUpwardMult, 
                    transform.position);
            }
        }
    }
}

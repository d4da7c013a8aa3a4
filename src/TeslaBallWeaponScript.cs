/*
 * Electrifies the boss when the projectile strikes a boss body part, then leaves the rest of the
 * hit to the base gun.
 */
using UnityEngine;

public class TeslaBallWeaponScript : GunWeaponScript
{
	protected override void OnCollisionEnter(Collision iCollision)
	{
		if ( iCollision.gameObject.tag == GHConst.TAG_BODY_PART )
		{	
			BossScript boss = PlayScene.instance.GetBoss() ;
			boss.PlayElectrifiedAction(false);
		}

		base.OnCollisionEnter(iCollision);
	}
}

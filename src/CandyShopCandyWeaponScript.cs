/*
 * A candy melee weapon that wears down from hard hits on the boss and is destroyed once hp drops
 * below zero. On destruction it tells the stage, detaches its particle effect so it outlives the
 * weapon, and plays a sound.
 */
using UnityEngine;

public class CandyShopCandyWeaponScript : SwordActionMeleeWeaponScript {

	private CandyShopStageScript callbackStage;
	public ParticleSystem destroyPS;
	public AudioClip[] destroySounds;
	private float hp = 2500f;

	public void Init(Vector3 position, int level, CandyShopStageScript stage){
		InitWeaponScript(position, level);
		callbackStage = stage;
	}

	protected override void OnCollisionEnter(Collision iCollision){
		float sqrMagnitude = gameObject.rigidbody.velocity.sqrMagnitude;
		if (!hasCollidedBoss && iCollision.gameObject.tag == GHConst.TAG_BODY_PART) {
			if(sqrMagnitude >= hitBossVelocitySquare) {
				// Speed is read before the base class handles the hit. At hp 2500, three hits of
				// squared speed 1000 leave -500 and destroy the weapon; two such hits do not.
				hp -= sqrMagnitude;
			}
		}
		base.OnCollisionEnter (iCollision);
		if (hp < 0f) {
			DestroyWeapon();
		}
	}

	public override void DestroyWeapon() {
		callbackStage.HandleWeaponCallback();
		destroyPS.gameObject.GetComponent<AutoDestroyObject>().enabled = true;
		destroyPS.transform.parent = null;
		destroyPS.Play();
		GHTool.PlaySound(destroySounds, transform.position);
		base.DestroyWeapon();
	}
}

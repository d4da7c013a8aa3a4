/*
 * Damage trigger on a piano's child object. While the parent PianoWeaponScript has not hit the
 * floor, each boss body part that enters it gets damage, an explosion and a hit sound.
 */
using UnityEngine;

public class PianoPassthroughDamageScript : PassThroughWeaponScript {
	private PianoWeaponScript pianoScript;	
	protected override void Start () {
		StartCoroutine("AutoDestoryGameObject");
		GHTool.PlaySound(creationSounds, transform.position);
		pianoScript = GetComponentInParent<PianoWeaponScript>();
	}
	
	/// <summary>
	/// The level that indexes explosionPSOnBossPrefab is set only by this call from the piano.
	/// </summary>
	public void SetWeaponLevel(int level) {
		weaponLevelInInt = level;
	}
	
	public override void OnTriggerEnter (Collider iCollider) {
		if (pianoScript != null && !pianoScript.hasHitFloor && iCollider.gameObject.tag == GHConst.TAG_BODY_PART) {	
			SendBossDamage(iCollider);
			DoExplosion(explosionPSOnBossPrefab[weaponLevelInInt], explosionForce, explosionTorque, 
								explosionRadius, explosionUpwardMult, iCollider.gameObject.transform.position);
								
			GHTool.PlaySound(collideBossSounds, this.transform.position);
		}
	}
	
	/// <summary>
	/// Empty, so only entering the trigger does anything; staying inside it does nothing.
	/// </summary>
	public override void OnTriggerStay(Collider iCollider){
		
	}
}

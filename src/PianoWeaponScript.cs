/*
 * Piano weapon that drops onto the floor. Its first collision with the wall named BottomWall plays
 * the crash, runs explosions at the boss and the floor, shakes the camera and sets hasHitFloor,
 * which PianoPassthroughDamageScript reads to stop dealing damage. DestroyWeapon is replaced by a
 * short exit that knocks the piano away and removes it 1.5 s later.
 */
using UnityEngine;
using System.Collections;

public class PianoWeaponScript : WeaponScript {
	private double updateTime = 0.2;
	private double timestamp;
	
    private bool isPiano = true; // false when the sprite has been changed to the alternate one
	public GameObject FloorImpactPS;

	public float hitBossVelocitySquare;
	public bool hasHitFloor = false;
	public GameObject DamageBox;
	
	public AudioClip pianoCrashSound;

	protected override void Start() 
	{
		StartCoroutine("AutoDestoryGameObject");
			
		DamageBox.GetComponent<PianoPassthroughDamageScript>().SetWeaponLevel(weaponLevelInInt);
					
		var rand = Random.value;
		
		// Half the time the alternate sprite is shown, and then pianoCrashSound is not played on
		// landing.
		if (rand > 0.5f) {
			
			GHTool.ChangeSprite(GetComponent<tk2dSprite>(), "Piano2");
			isPiano = false;
		}
		
		
	}
	
	protected override void OnCollisionEnter(Collision iCollision) {
		var velocitySqrMag = gameObject.rigidbody.velocity.sqrMagnitude;
		
		GameObject explosionGO = null;
		if (iCollision.gameObject.tag == GHConst.TAG_WALL && iCollision.gameObject.name == "BottomWall" && !hasHitFloor){
			GHTool.PlaySound(collideWallSounds[0]);
			
			if (isPiano && pianoCrashSound) {
				GHTool.PlaySound(pianoCrashSound);
			}
			
			var boss = PlayScene.instance.GetBoss();
			// explosionGO is still null here, so this call passes no prefab. The second call
			// places FloorImpactPS 0.3 below the piano.
			DoExplosion(explosionGO, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, boss.gameObject.transform.position);
			
			var pos = transform.position;
			pos.y = pos.y - 0.3f;
			DoExplosion(FloorImpactPS, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, pos);
			hasHitFloor = true;
			
			PlayScene.instance.mainCameraScript.shakeCamera(0.1f, 0.01f);
		}
	}
	
	public override void DestroyWeapon() {
		StartCoroutine(SelfDestruct());

	}
	
	IEnumerator SelfDestruct() {
		PlayScene.instance.GetBoss().SetBossExpression(BossExpression.Normal);
		// Integer Random.Range(0, 2) returns 0 or 1, so x is +1 or -1: a sideways kick with an
		// upward push of 2.
		var exitForce = new Vector3((1-(2*Random.Range(0, 2))), 2, 0);
		
		if (PlayScene.instance.GetCurrentStageID() == StageID.Spaceship) {
			exitForce = new Vector3(0f, -2f, 0f);
		}
		
		if (rigidbody != null) {
			rigidbody.AddForce(exitForce, ForceMode.Impulse);
		}
		// As a trigger, the piano stops colliding for the 1.5 s before Destroy.
		GetComponent<Collider>().isTrigger = true;
		
		yield return new WaitForSeconds(1.5f);
		Destroy(gameObject);
	}
}

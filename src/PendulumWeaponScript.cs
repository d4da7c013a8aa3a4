/*
 * Swings a weapon around a fixed anchor from one side of its arc to the other and destroys it at
 * the far end. Start picks the swing angle and whether a shinku will happen from the weapon level,
 * then places the weapon at the start of its arc. Update moves swingTimer each frame and sets the
 * rotation from it. The first trigger contact with a boss body part either knocks the boss away
 * once, or runs Shinku, which pins the weapon to the boss and flips swingingRight, a field that
 * Update also reads.
 */
using UnityEngine;
using System.Collections;

public class PendulumWeaponScript : WeaponScript {
	public float swingTime = 1f;
	public float wallHitDestroyTime = 1f;
	public float anchorDistance = 3f;
	public float[] swingAngleLevel = {75f, 80f};
	protected bool hasCollidedWall = true;
	/// <summary>
	/// Runs between -swingTime and swingTime, and the target angle is always (swingTimer /
	/// swingTime) * swingAngle, so 0 is the middle of the arc.
	/// </summary>
	protected float swingTimer = -1f;
	protected bool swingingRight = true;
	protected float swingAngle = 75f;
	protected Vector3 anchorPosition = Vector3.zero;
	public float[] shinkuChance = {0.1f, 0.25f};
	public float shinkuTurnTime = 0.2f;
	public int shinkuHits = 4; // the number of swings per shinku
	public AudioClip[] clockChime;
	public GameObject explosionPSOnWallRight;
	public GameObject wreckingBallRider;
	
	protected bool hasCollidedBoss = false;
	protected bool wallRight = false;
	protected bool canDestroyOnWallHit = false;
	protected bool pausePendulum = false;
	
	protected bool doShinku = false;
	protected bool shinkuActive;
	
	protected override void Start () {
		base.Start();
		anchorPosition = new Vector3(PlayScene.instance.mainCamera.transform.position.x, anchorDistance, theTransform.position.z);
		swingAngle = swingAngleLevel[weaponLevelInInt];
		
		if (shinkuChance[weaponLevelInInt] > Random.value) {
			doShinku = true;
		}
		
		swingTimer = -swingTime;
		// SetSwingRight must be called before Start runs for this starting pose to match the swing
		// direction.
		if (swingingRight) {
			// swingTimer starts at -swingTime, so a right swing begins at -swingAngle and sweeps to
			// +swingAngle as the timer runs from -swingTime to swingTime.
			var angle = (swingTimer / swingTime) * swingAngle;
			// Rotating by the target minus the current eulerAngles.z sets the angle absolutely.
			// eulerAngles.z is reported in 0..360, so a target of -75 against 285 gives -360, a
			// full turn that leaves the pose unchanged.
			transform.RotateAround(anchorPosition, Vector3.forward, angle - transform.rotation.eulerAngles.z);
			wallRight = false;
		} else {
			var angle = (-swingTimer / swingTime) * swingAngle;
			transform.RotateAround(anchorPosition, Vector3.forward, angle - transform.rotation.eulerAngles.z);
			swingTimer = swingTime;
			wallRight = true;
		}
	}
	
	public void SetSwingRight (bool iRight) {
		swingingRight = iRight;
	}
	
	protected override void Update () {
		if (!pausePendulum) {
			if (swingingRight) {
				swingTimer += Time.deltaTime;
				// DestroyWeapon is called once the timer reaches the far end, but the rotation
				// below is still applied this frame. Example: swingTime 1, swingAngle 75 and timer
				// 0.5 give 37.5 degrees.
				if (swingTimer >= swingTime) {
					DestroyWeapon();
				}
				var angle = (swingTimer / swingTime) * swingAngle;
				transform.RotateAround(anchorPosition, Vector3.forward, angle - transform.rotation.eulerAngles.z);
			} else {
				swingTimer -= Time.deltaTime;
				if (swingTimer <= -swingTime) {
					DestroyWeapon();
				}
				var angle = (swingTimer / swingTime) * swingAngle;
				transform.RotateAround(anchorPosition, Vector3.forward, angle - transform.rotation.eulerAngles.z);
			}
		}
		// && binds tighter than ||, so the flag clears once the weapon is on the side away from
		// its wall: left of x = 0 when the wall is on the right, right of it otherwise.
		if (wallRight && theTransform.position.x < 0 || !wallRight && theTransform.position.x > 0) {
			hasCollidedWall = false;
		}
	}
	
	protected virtual void OnTriggerEnter (Collider iCollider) {
		GameObject clockChimePSGO = null;
		
		// hasCollidedBoss latches, so only this weapon's first body-part contact counts. Other
		// colliders leave clockChimePSGO null and do nothing.
		if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART && !hasCollidedBoss) {
			hasCollidedBoss = true;
			if (doShinku) {
				// StartCoroutine runs Shinku up to its first yield before returning, so the first
				// shinku hit has already landed when shinkuActive is set.
				StartCoroutine(Shinku(iCollider));
				shinkuActive = true;
				return;
			} else {	
				clockChimePSGO = GetExplosionPrefabOnBoss();
				GHTool.PlaySound(collideBossSounds, PlayScene.instance.GetBossBodyTransform().position);
				
				GHTool.PlaySound(clockChime, iCollider.transform.position);
				
				hasCollidedBoss = true;
				if (swingingRight) {
					PlayScene.instance.GetBossBodyTransform().rigidbody.AddForce(new Vector3(10f, 10f, 0f), ForceMode.Impulse);
					PlayScene.instance.GetBossBodyTransform().rigidbody.AddTorque(new Vector3(0, 0, -1000), ForceMode.Impulse);
				} else {
					PlayScene.instance.GetBossBodyTransform().rigidbody.AddForce(new Vector3(-10f, 10f, 0f), ForceMode.Impulse);
					PlayScene.instance.GetBossBodyTransform().rigidbody.AddTorque(new Vector3(0, 0, 1000), ForceMode.Impulse);
				}
				
				SendBossDamage(iCollider);
			}
		}
		
		if (clockChimePSGO != null) {
			GameObject chimePS = PlayScene.instance.InstantiateManagedGO(clockChimePSGO, theTransform.position, Quaternion.identity);
			chimePS.transform.parent = this.gameObject.transform;
		}
	}
	
	IEnumerator Shinku(Collider iCollider) {
		// The FixedJoint makes the weapon and the boss body move together during the pushes, until
		// the joint is destroyed after the last hit.
		gameObject.AddComponent<FixedJoint>().connectedBody = PlayScene.instance.GetBossBodyTransform().rigidbody;
		
		int hits = 0;
		var boss = PlayScene.instance.GetBoss();
		var explosionPrefab = GetExplosionPrefabOnBoss();
		
		if (explosionPrefab != null) {
			GameObject chimePS = PlayScene.instance.InstantiateManagedGO(explosionPrefab, theTransform.position, Quaternion.identity);
			chimePS.transform.parent = gameObject.transform;
		}
		
		while (hits < shinkuHits) {
		
			if (swingingRight) {
				PlayScene.instance.GetBossBodyTransform().rigidbody.AddForce(new Vector3(10f, 0f, 0f), ForceMode.Impulse);
			} else {
				PlayScene.instance.GetBossBodyTransform().rigidbody.AddForce(new Vector3(-10f, 0f, 0f), ForceMode.Impulse);
			}
			
			// With exactly one chime clip per hit, the clips play in order. Otherwise the whole
			// array is passed to PlaySound on each hit.
			if (clockChime.Length == shinkuHits) {
				GHTool.PlaySound(clockChime[hits], iCollider.transform.position);
			} else {
				GHTool.PlaySound(clockChime, iCollider.transform.position);
			}
			
			GHTool.PlaySound(collideBossSounds, iCollider.transform.position);
			
			// Each shinku hit deals a third of the level's damage and coins, so the default four
			// hits give four thirds.
			boss.AttackBoss(damage[weaponLevelInInt] / 3f, coinsPerHit[weaponLevelInInt] / 3f, woundID, weaponID, iCollider.GetComponent<BodyPart>());
			
			hits++;
			// Between hits, swingingRight is flipped for shinkuTurnTime/4 and then restored, which
			// makes Update run the timer backwards briefly. With 0.2 this is 0.05 s reversed plus
			// 0.2 s waiting per gap, and no wait follows the last hit.
			if	(hits != shinkuHits) {
				swingingRight = !swingingRight;
				yield return new WaitForSeconds(shinkuTurnTime/4);
				swingingRight = !swingingRight;
				yield return new WaitForSeconds(shinkuTurnTime);
			}
		}
		
		Destroy(gameObject.GetComponent<FixedJoint>());
		if (swingingRight) {
			PlayScene.instance.GetBossBodyTransform().rigidbody.AddForce(new Vector3(10f, 10f, 0f), ForceMode.Impulse);
			PlayScene.instance.GetBossBodyTransform().rigidbody.AddTorque(new Vector3(0, 0, -1000), ForceMode.Impulse);
		} else {
			PlayScene.instance.GetBossBodyTransform().rigidbody.AddForce(new Vector3(-10f, 10f, 0f), ForceMode.Impulse);
			PlayScene.instance.GetBossBodyTransform().rigidbody.AddTorque(new Vector3(0, 0, 1000), ForceMode.Impulse);
		}
		
		
		shinkuActive = false;
		yield return null;
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Spray follows the drag toward the boss head and sprays in timed bursts that damage, tint and
/// sometimes make the boss cry.
/// </summary>
public class PepperSprayWeaponScript : SlashWeaponScript {
	public GameObject button;
	protected float sprayTimer = 0f;
	public float[] timePerSpray = { 2, 3.5f };
	protected bool isSpraying = false;
	public ParticleSystem sprayPS;
	public AudioClip spraySound;
	public Color setBossToColour = Color.red;
	public float minDistanceAwayToRotate = 0.03f;

	public bool flipWeaponAction = true;
	protected bool onRight = false;
	
	public float flipCoolDownTime = 0.3f; // You have to wait this long between flipping to right or left.
	protected float flipCoolDownTimer = 0.0f; // a timer to keep track of the flip cool down
	
	public float[] chanceOfCry = { 0.1f, 0.2f };
	
	private bool hasStarted = false;
	
	protected override void Update () {
		base.Update();
		
		if (isSpraying) {
			sprayTimer += Time.deltaTime;
			
			// A burst lasts 2 or 3.5 seconds by level before the button lifts and the spray
			// restarts.
			if (sprayTimer >= timePerSpray[weaponLevelInInt]) {
				StartCoroutine(stopAndStartSpraying());
			}
		}
		
		flipCoolDownTimer -= Time.deltaTime;
		
		// set the rotation of the weapon
		var head = PlayScene.instance.GetBoss().head.gameObject;
		// Aims slightly below the head centre.
		Vector3 pDelta = (head.transform.position + Vector3.up * -.2f) - transform.position;
		var rotation = Quaternion.LookRotation(pDelta, new Vector3(0f, 0f, -1f));
		//  Constrain the quaternion to just rotating around the z axis (i.e. zero out x and y) and set it.
		rotation.x = 0;
		rotation.y = 0;
		// Skips rotating when almost on top of the target, where the look direction would jitter.
		if (pDelta.sqrMagnitude > minDistanceAwayToRotate) {
			transform.rotation = rotation;
			
			if (flipWeaponAction) {
				// actually flipping the sprite
				if (this.transform.position.x > head.transform.position.x) {
					// The cooldown stops the sprite flipping every frame while the weapon hovers
					// near the head's x.
					if (onRight && (flipCoolDownTimer <= 0)) {
						onRight = false;
						Vector3 newScale = transform.localScale;
						newScale.x =  newScale.x * -1f;
						// dragOffset is mirrored with the sprite so the grip point stays on the
						// same side of the hand.
						dragOffset.x = dragOffset.x * -1f;
						transform.localScale = newScale;
						flipCoolDownTimer = flipCoolDownTime;
					}
					// if it is time to flip, set the on right bool to false and negative the scale of the weapon
				} else {
					if (!onRight && (flipCoolDownTimer <= 0)) {
						onRight = true;
						Vector3 newScale = transform.localScale;
						newScale.x =  newScale.x * -1f;
						dragOffset.x = dragOffset.x * -1f;
						transform.localScale = newScale;
						flipCoolDownTimer = flipCoolDownTime;
					}
					// if it is time to flip, set the on right bool to true and negative the scale of the weapon
				}
			}
		}
	}
	
	public override void DoSlash(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos) {
		Vector3 pos = iEndedPos;
		pos.z = -0.54f;
		
		pos = pos + (transform.rotation * (Vector3)dragOffset);
		
		// Moves halfway to the touch each call, smoothing the drag.
		gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, pos, 0.5f);
		
		// hasStarted is never reset, so only the first drag starts the spray loop; later bursts
		// come from stopAndStartSpraying.
		if (!isSpraying && !hasStarted) {
			hasStarted = true;
			StartCoroutine(startSpraying());
		}
		
	}
	
	
	
	protected IEnumerator startSpraying () {
		float duration = 0.2f;
		GHTool.MoveBy(button, 0.03f * (button.transform.localRotation * Vector3.left), duration);
		yield return new WaitForSeconds(duration);
		sprayPS.enableEmission = true;
		sprayPS.Play();
		sprayTimer = 0;
		
		isSpraying = true;
		if (spraySound != null) {
			GHTool.PlaySound(spraySound, this.transform.position);
		}
	}
	
	protected IEnumerator stopAndStartSpraying () {
		// Cleared first so Update does not start a second restart coroutine during the wait.
		isSpraying = false;
		sprayPS.enableEmission = false;
		//wait for the button to pop back up
		float duration = 0.2f;
		GHTool.MoveBy(button, 0.03f * (button.transform.localRotation * Vector3.right), duration);
		yield return new WaitForSeconds(duration);
		//wait till ps is emptied out
		yield return new WaitForSeconds(duration*2);
		StartCoroutine(startSpraying());
	}
	
	
	
	
	protected override void OnTriggerEnter (Collider icollider) {
		if (isSpraying) {
			if (isSlashing && (explosionCoolDownTimer <= 0)) {
				var otherGo = icollider.gameObject;
				explosionCoolDownTimer = explosionCoolDown;
				
				if ((otherGo.tag == GHConst.TAG_BODY_PART) || (!canOnlySlashBoss)) {
					var velo = icollider.rigidbody.velocity;
					// Lifts the part to at least explosionForce upward, or adds it if already
					// rising faster.
					if (velo.y <= explosionForce) {
						velo.y = explosionForce;
					} else {
						velo.y = velo.y + explosionForce;
					}
					
					if (!otherGo.rigidbody.isKinematic) {
						otherGo.rigidbody.velocity = velo;
					}
					
					if (explosionPSOnBossPrefab[weaponLevelInInt] != null) {
						DoExplosion(explosionPSOnBossPrefab[weaponLevelInInt], explosionForce, explosionTorque, 
								explosionRadius, explosionUpwardMult, icollider.transform.position);
					}

					
					if (otherGo.tag == GHConst.TAG_BODY_PART) {
						
						GHTool.PlaySound(collideBossSounds, this.transform.position);
						
						SendBossDamage(otherGo.GetComponent<BodyPart>());
						
						
						// The body gets double the lift; any other part instead passes its
						// velocity to the body.
						if (otherGo.name == "body") {
							if (!otherGo.rigidbody.isKinematic) {
								otherGo.rigidbody.velocity = velo * 2;
							}
							
						} else {
							var body = PlayScene.instance.GetBoss().body.gameObject;
							if (!body.rigidbody.isKinematic) {
								body.rigidbody.velocity = velo;
							}
						}
						
						PlayScene.instance.GetBoss().changeBossColourTowards(setBossToColour, 0.03f);
						
						if (Random.value < chanceOfCry[weaponLevelInInt]) {
							PlayScene.instance.GetBoss().PlayBossCryAction();
						}
					}
					
				}
				
 			}
			
			// used to make the pepperspray work better
			icollider.enabled = false;
			icollider.enabled = true;
		}
		
	}
	
	/// <summary>
	/// Continuous contact is handled as repeated entries, limited by explosionCoolDown.
	/// </summary>
	protected void OnTriggerStay (Collider iCollider) {
		OnTriggerEnter(iCollider);
	}

}

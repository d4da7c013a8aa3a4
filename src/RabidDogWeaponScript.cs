/*
 * A melee dog that hops in the direction it faces, keeps its head turned toward the boss's head,
 * and bites when close. Start resets its rotation, caches the boss and its head, and starts the
 * WalkAround hopping loop. Each Update aims the head. Every timeBetweenBit seconds it toggles the
 * mouth sprite while the head joint is in range, or closes an open mouth when out of range. Within
 * this class, damage is dealt only when the mouth closes while isBitting is set. The collision
 * callbacks keep isBitting current.
 */
using UnityEngine;
using System.Collections;

public class RabidDogWeaponScript : MeleeWeaponScript {
	// Head joint
	public GameObject	headJoint;
	/// <summary>
	/// True means facing left. LookLeft keeps it in step with the sign of localScale.x, which is
	/// taken to be unflipped at the start.
	/// </summary>
	private bool		lookingLeft = true;
	
	// Walking stuff
	public float		timeBetweenSteps = 0.5f;
	public float		stepForce = 0.25f;
	
	// biting
	private Transform 	bossHead;
	public tk2dSprite 	head;
	public float 		distanceToBit = 1.0f;
	public string 		mouthClosedImage = string.Empty;
	public string 		mouthOpenImage = string.Empty;
	public float 		timeBetweenBit = 0.25f;
	/// <summary>
	/// Accumulates Time.deltaTime and is reset to 0 each time it passes timeBetweenBit. With 0.25,
	/// the mouth check runs about four times a second.
	/// </summary>
	private float 		currentBitTime = 0;
	private bool 		mouthClosed = true;
	/// <summary>
	/// Set and cleared by OnCollisionStay and OnCollisionExit. It is read only at the moment the
	/// mouth closes.
	/// </summary>
	private bool 		isBitting = false;
	private BossScript	boss;
	
	public AudioClip	biteSound;
	public AudioClip	barkSound;
	
	public Transform bloodSpot;

	#region Main Methods
	protected override void Awake() {
		base.Awake();
	}
	
	protected override void Start() {
		base.Start();
		transform.rotation = Quaternion.identity;
		boss = PlayScene.instance.GetCurrentBoss();
		bossHead = PlayScene.instance.GetBossHeadTransform();
		StartCoroutine(WalkAround());
	}
	
	protected override void Update() {
		base.Update();
		AimAtBoss();	
		currentBitTime += Time.deltaTime;
		if (currentBitTime > timeBetweenBit) {
			currentBitTime = 0;
			if (bossHead == null)
				bossHead = PlayScene.instance.GetBossHeadTransform();
			// In range, the mouth alternates open and closed, so a bite can land at most every
			// second interval. Out of range, an open mouth still closes, and that close can still
			// bite if the head is touching.
			if (Vector3.Distance(bossHead.position, headJoint.transform.position) < distanceToBit)
			{
				FlipMouthImage();
			} else {
				if (!mouthClosed)
					FlipMouthImage();
			}
		}	
	}	
	#endregion
	
	#region Private Methods
	protected void AimAtBoss() {
		if (headJoint != null)
		{
			if (bossHead == null)
				bossHead = PlayScene.instance.GetBossHeadTransform();
			
			// The 0.25 dead zone on each side stops the dog flipping back and forth while the boss
			// head is nearly straight above it.
			if (bossHead.position.x > headJoint.transform.position.x + 0.25f) {
				LookLeft(false);				
			} else if (bossHead.position.x < headJoint.transform.position.x - 0.25f) {
				LookLeft(true);
			}
			
			Vector3 orientLook = bossHead.position - headJoint.transform.position;
			// While facing right, the body's x scale is negated. The look direction's x is
			// mirrored, and the scale is briefly set back to its other sign while the head
			// rotation is written.
			if (!lookingLeft) {
				// Have to flip it by hand
				// Compute rotation
				orientLook.x = orientLook.x * -1;
				
				// Temporairily flip 
				Vector3 locScale = transform.localScale;
				Vector3 tempscale = locScale;
				tempscale.x  = tempscale.x * -1;
				transform.localScale = tempscale;
				Quaternion orientRot = Quaternion.LookRotation(orientLook, new Vector3(0,0,-1));
				// Zeroing the x and y parts leaves a rotation about z only, so the head turns
				// within the 2D plane.
				orientRot.x = 0;
				orientRot.y = 0;
				headJoint.transform.rotation = orientRot;
				
				// Unflip
				transform.localScale = locScale;
				
			} else {
				Quaternion rot = Quaternion.LookRotation(orientLook, new Vector3(0,0,-1));
				rot.x = 0;
				rot.y = 0;
				headJoint.transform.rotation = rot;
			}

		}
	}

	protected void LookLeft(bool iLeft) {
		// The early return makes the scale flip happen once per change of direction; a repeated
		// call would otherwise flip the dog back.
		if (iLeft == lookingLeft) {
			return;	
		}
		
		lookingLeft = iLeft;
		Vector3 locScale = transform.localScale;
		locScale.x = locScale.x * -1;
		transform.localScale = locScale;
	}
	
	protected IEnumerator WalkAround(){
		while (true) {
			// Waiting first means the first hop comes timeBetweenSteps after Start.
			yield return new WaitForSeconds(timeBetweenSteps);
			float push = stepForce;
			if (lookingLeft) {
				push = push * -1;
			}
			// Velocity is replaced, not added to. With stepForce 0.25 facing left it becomes
			// (-0.25, 0.25, 0), a 45-degree hop.
			transform.rigidbody.velocity = new Vector3(push, Mathf.Abs (push), 0);
		}
	}	
	
	private void FlipMouthImage()
	{
		if (!mouthClosed)
		{
			// Closing the mouth is the bite: if the head is touching a body part, it damages the
			// boss head, spawns the level's explosion at bloodSpot and plays biteSound.
			GHTool.ChangeSprite(head, mouthClosedImage);
			if(isBitting)
			{
				if(boss == null)
				{
					boss = PlayScene.instance.GetCurrentBoss();
				}
				SendBossDamage(boss.head);
				DoExplosion(explosionPSOnBossPrefab[weaponLevelInInt], explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, bloodSpot.position);	
				GHTool.PlaySound(biteSound);
			}
		}
		else
		{
			GHTool.ChangeSprite(head, mouthOpenImage);
			// Opening the mouth barks about half the time.
			if(Random.value > 0.5f)
			{
				GHTool.PlaySound(barkSound);
			}
		}
		
		// The state flips after the branch, so the branch is chosen from the state before the
		// call.
		mouthClosed = !mouthClosed;
	}
	
	protected void OnCollisionStay(Collision iCollision){
		// Only the first contact is checked: its own collider must be named "Head" and the other
		// object must be tagged as a body part.
		if (iCollision.contacts.Length >= 1 && iCollision.contacts[0].thisCollider.name == "Head" && iCollision.gameObject.tag == GHConst.TAG_BODY_PART )
		{
			isBitting = true;
		}
	}
	
	protected void OnCollisionExit(Collision iCollision){
		// An exit carries no contact points, so any body part leaving ends the bite; one the head
		// still touches sets it again in OnCollisionStay.
		if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART )
		{
			isBitting = false;
		}
	}
	#endregion
}

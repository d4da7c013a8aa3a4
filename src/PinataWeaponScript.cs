/*
 * Pinata that hangs from the roof and bursts into candy. Once its rope top is at or below a point
 * just above the roof, a HingeJoint is added. Each collision then wears down PinataHitPoint, and
 * the base collision handling runs only once it reaches zero. DoExplosion spawns candy, switches
 * to the opened sprite and schedules DestroyWeapon.
 */
using UnityEngine;

public class PinataWeaponScript : WeaponScript {
	public float PinataHitPoint = 300;
	public GameObject candyPrefab;
	public GameObject RopeTopJoint;
	
	public int[] candyToSpawn = { 30, 50 };

	private bool isHanging;
	private float topY = 1;
	
	protected override void Start() {
		base.Start();
		topY = PlayScene.instance.getStageRoofY() + 0.2f;
	}
	
	protected override void Update () {
		base.Update();
		
		if (!isHanging) {
			if (RopeTopJoint.transform.position.y <= topY) {
				// A HingeJoint with no connected body pins the rope top to a fixed point in the
				// world, turning about the z axis.
				var joint = (this.gameObject.AddComponent<HingeJoint>());
				joint.anchor = RopeTopJoint.transform.localPosition;
				joint.axis = Vector3.back;
				isHanging = true;
			}
		}
	}
	
	protected override void OnCollisionEnter(Collision collision) {
		var velocitySq = collision.relativeVelocity.sqrMagnitude;
		// Squared relative speed is subtracted: a hit at speed 10 removes 100, so three such hits
		// break the default 300. After that, every collision reaches the base handler.
		PinataHitPoint -= velocitySq; 

		if (PinataHitPoint <= 0) {
			base.OnCollisionEnter(collision);
		}
	}

	protected override void DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition) {
		
		var candyToCreate = candyToSpawn[weaponLevelInInt];
		
		bool juiceOut = (weaponLevelInInt == (int)WeaponLevel.Two && Random.value < 0.5);
		
		for (int i = 0; i < candyToCreate; i++) {
			var randomOffset = new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(0.0f, 0.2f), 0);
			// Integer Random.Range gives whole degrees from 0 to 359.
			var randomRotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
			
			if (candyPrefab != null) {
				Instantiate(candyPrefab, iPosition + randomOffset, randomRotation);
			}
		}

		base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition);
		var sprite = GetComponent<tk2dSprite>();
		var spriteDef= sprite.CurrentSprite;
		// The sprite collection must contain the current sprite's name with "Opened" appended.
		sprite.SetSprite(spriteDef.name + "Opened");
		Invoke("DestroyWeapon", 3f);
	}
}

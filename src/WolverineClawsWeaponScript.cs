/*
 * Claw weapon that, on Start, spawns a claw-cut particle effect tilted at a random angle to one
 * side and plays a slash sound. After hitTime seconds it arms itself once and deals boss damage
 * plus a force to the first body part it touches.
 */
using System;
using UnityEngine;

public class WolverineClawsWeaponScript : WeaponScript
{
	float currentTime;
	bool canHit;
	float hitTime = 0.25f;
	public GameObject clawCut;
	public GameObject clawCenter;

	public AudioClip[] slashSounds;

	protected override void Start ()
	{
		base.Start ();
		Quaternion aRot = Quaternion.identity;
		GameObject aNewClawCut = Instantiate(clawCut) as GameObject;
		Vector3 aRotVec = Vector3.zero;
		// The integer overload excludes the upper bound, so the right-side tilt is -30 to -49
		// degrees; the left side uses 40 to 49.
		float aRotZ = UnityEngine.Random.Range(30, 50);
		aNewClawCut.transform.position = clawCenter.transform.position + Vector3.up;
		if (UnityEngine.Random.value > 0.5f)
		{
			aRotVec.z = -aRotZ;
			aNewClawCut.transform.position += Vector3.right;
		}
		else
		{
			aRotVec.z = 40 + UnityEngine.Random.Range(0, 10);
			aNewClawCut.transform.position += Vector3.left;
		}
		aRot.eulerAngles = aRotVec;
		aNewClawCut.transform.rotation = aRot;
		aNewClawCut.GetComponent<ParticleSystem>().Play();
		GHTool.PlaySound(slashSounds, aNewClawCut.transform.position);
	}

	protected override void Update ()
	{
		base.Update();
		currentTime += Time.deltaTime;
		if (currentTime > hitTime)
		{
			canHit = true;
			// Resetting to -100 keeps the flag from being raised again until roughly 100 more
			// seconds have passed.
			currentTime = -100;
		}
	}

	protected void OnTriggerEnter (Collider icollider)
	{
		if (canHit && icollider.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			SendBossDamage(icollider.gameObject.GetComponent<BodyPart>());
			AddForceAndTorque(explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, transform.position);
			canHit = false;
		}
	}

	protected void OnTriggerStay (Collider icollider)
	{
		// Forwarding keeps a body part that was already overlapping when the weapon armed from
		// being missed.
		OnTriggerEnter(icollider);
	}
}

/*
 * Runs one timed cymbal strike, then destroys the weapon. The halves slide out over inTime, and a
 * hit window stays open for inPauseTime. They slide back over outTime, and the object is removed
 * after outPauseTime. Every array is indexed by weaponLevelInInt, so each one needs an entry for
 * every level.
 */
using UnityEngine;
using System.Collections;

public class DrumCymbalWeaponScript : WeaponScript
{
	public float[] inTime, inPauseTime, outTime, outPauseTime;
	
	public GameObject left, right;
	
	private Vector3 leftOrigin, rightOrigin;
	
	private bool allowHit = false;
	
	public ParticleEmitter soundWave;
	
	public AudioClip[] hitSounds;

	protected override void  Start()
	{
		base.Start();
		
		leftOrigin = left.transform.localPosition;
		rightOrigin = right.transform.localPosition;
		
		this.transform.rotation = Quaternion.identity;
		
		StartCoroutine(HitCycle());
	}
	
	private IEnumerator HitCycle()
	{
		//opening
		GHTool.MoveTo(left, Vector3.left * .17f, inTime[weaponLevelInInt]);
		GHTool.MoveTo(right, Vector3.right * .17f, inTime[weaponLevelInInt]);
		
		yield return new WaitForSeconds(inTime[weaponLevelInInt]);
		
		//collide hit
		allowHit = true;
		
		//hit sound
		GHTool.PlaySound(hitSounds, this.gameObject.transform.position);
		
		//action line
		soundWave.Emit(15);
		
		yield return new WaitForSeconds(inPauseTime[weaponLevelInInt]);
		
		//closing
		allowHit = false;
		
		GHTool.MoveTo(left, leftOrigin, outTime[weaponLevelInInt]);
		GHTool.MoveTo(right, rightOrigin, outTime[weaponLevelInInt]);
		
		yield return new WaitForSeconds(outTime[weaponLevelInInt] + outPauseTime[weaponLevelInInt]);
		
		Destroy(this.gameObject);
	}
	
	protected void OnTriggerEnter(Collider icollider)
	{
		if (allowHit)
		{
			// The explosion plays on any collider, but damage is sent only to body parts.
			DoExplosion(explosionPSOnBossPrefab[weaponLevelInInt], explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, icollider.transform.position);
			if (icollider.tag == GHConst.TAG_BODY_PART)
				SendBossDamage(icollider.GetComponent<BodyPart>());
			
			// Closing the window limits each strike to one hit.
			allowHit = false;
		}
	}
	
	protected void OnTriggerStay(Collider icollider)
	{
		// Lets a collider that was already inside when the window opened still count as the hit.
		OnTriggerEnter(icollider);
	}
}

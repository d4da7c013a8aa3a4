/*
 * An ice cube projectile with two phases. Before its first contact with anything that is not a
 * body part, each body-part hit damages the boss and is re-armed after hitCoolDown. After that
 * contact, one body-part hit damages the boss, adds spin in the boss's current spin direction,
 * pushes it up, sometimes schedules a downward push, and destroys the cube. DestroyWeapon plays a
 * particle and shrink animation before the base destruction.
 */
using UnityEngine;
using System.Collections;

public class FastFoodIceCubeWeaponScript : WeaponScript {
	protected bool hasHitFloor;
	public float hitCoolDown = 0.4f;
	
	public override void DestroyWeapon()
	{
		StartCoroutine(destroyAnim(0.5f));
	}
	
	/// <summary>
	/// Parenting keeps the particle effect on the shrinking cube; the base destroy runs only after
	/// the 0.1 s wait and the shrink time.
	/// </summary>
	protected IEnumerator destroyAnim(float timeToDestroy)
	{
		GameObject destroyps = Instantiate(destroyPSPrefab, transform.position + Vector3.back * 0.02f, Quaternion.identity) as GameObject;
		destroyps.transform.parent = transform;
		yield return new WaitForSeconds(0.1f);
		GHTool.ScaleTo(gameObject, Vector3.right * 0.5f, timeToDestroy);
		yield return new WaitForSeconds(timeToDestroy);
		base.DestroyWeapon();
	}
	
	
	protected override void OnCollisionEnter(Collision iCollision)
	{
		if(iCollision.gameObject.tag == GHConst.TAG_WALL)
		{
			// The wall sound plays in every phase, before the phase checks.
			GHTool.PlaySound(collideWallSounds, transform.position);	
		}
		if(! hasHitFloor)
		{
			if(iCollision.gameObject.tag != GHConst.TAG_BODY_PART)
			{
				hasHitFloor = true;
			}
			else if(! hasCollided)
			{
				SendBossDamage(iCollision);
				hasCollided = true;
				StartCoroutine(hitCoolDownTimer());
				
			}
			
		}
		else if(iCollision.gameObject.tag == GHConst.TAG_BODY_PART && ! hasCollided)
		{
			hasCollided = true;
			SendBossDamage(iCollision);
			// The torque sign follows the boss's current z spin, so the hit adds to the spin
			// rather than cancelling it.
			float direction = 1f;
			if(PlayScene.instance.GetBoss().body.gameObject.rigidbody.angularVelocity.z < 0f)
			{
				direction = -1f;
			}
			PlayScene.instance.GetBoss().body.gameObject.rigidbody.AddTorque(direction * Vector3.forward * explosionTorque);
			PlayScene.instance.GetBoss().body.gameObject.rigidbody.AddForce(Vector3.up * explosionForce, ForceMode.Acceleration);
			ObjectiveInfo info = GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective15);
			if(info.objectiveState == ObjectiveState.Showing)
			{
				GameModel.instance.CompleteObjective(ObjectiveID.Objective15);	
			}
			// Random.value is in [0,1], so the down push is scheduled about half the time.
			if(Random.value > 0.5f)
			{
				StartCoroutine(addDownForce());	
			}
			DestroyWeapon();	
		}
		
	}
	
	/// <summary>
	/// After 0.5 s it adds spin in the current direction again and pulls the head down with the
	/// same force used to push the body up.
	/// </summary>
	protected IEnumerator addDownForce()
	{
		yield return new WaitForSeconds(0.5f);
		float direction = 1f;
		if(PlayScene.instance.GetBoss().body.gameObject.rigidbody.angularVelocity.z < 0f)
		{
			direction = -1f;
		}
		PlayScene.instance.GetBoss().body.gameObject.rigidbody.AddTorque(direction * Vector3.forward * explosionTorque);
		PlayScene.instance.GetBoss().head.gameObject.rigidbody.AddForce(-1f * Vector3.up * explosionForce, ForceMode.Acceleration);
	}
	
	/// <summary>
	/// Clearing hasCollided lets a pre-landing cube damage the boss again.
	/// </summary>
	protected IEnumerator hitCoolDownTimer()
	{
		yield return new WaitForSeconds(hitCoolDown);
		hasCollided = false;
	}
}

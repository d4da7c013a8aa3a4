/*
 * Drives a drill weapon that trails the player's swipe, points at the boss head and damages boss
 * body parts on contact. A hit sets hasCollided and starts ResetCollisionTimer, which blocks new
 * hits for hitCoolDownTime. Sometimes a hit on the head also latches the drill with a FixedJoint.
 * While latched, the timer restarts itself every cooldown and deals damage again. After
 * maxJointHit rounds it destroys the joint, plays a detach explosion and puts drillJointPos1 back
 * at initJointPos. The physics can also break the joint through breakForce, and the next timer run
 * then clears the latch state.
 */
using UnityEngine;
using System.Collections;

public class DrillWeaponScript : SlashWeaponScript
{
	public GameObject drillJointPos1;
	public GameObject drillJointPos2;
	public GameObject detachExplosionPrefab;
	/// <summary>
	/// A fraction, not a percent: 0.25 here, tested as Random.value &lt;= jointChance.
	/// </summary>
	public float jointChance = 25.0f / 100;
	public float jointBreakForce = 250;
	public float hitCoolDownTime = 0.5f;
	public int maxJointHit = 4;
	public float detachExplosionForce = 50.0f;
	public float detachExplosionTorque = 1300.0f;	
	public float detachExplosionRadius = 1.5f;
	public float detachExplosionUpwardMult = 5.0f;
	public float drillMoveTime = 0.2f;
	public float startSoundDelay = 1;

	public float upgradeScale = 1.5f;

	protected Vector3 initJointPos;
	protected int jointHitCount;
	protected FixedJoint drillJoint;

	public GameObject drillBitBody;
	public Transform drillBitPos1;
	public Transform drillBitPos2;
	protected BossScript boss;
	protected Transform bossHead;
	protected bool flipped = false;

	public float drillHeadSqrMagnitude = 0.04f;

	/// <summary>
	/// Static, so it is shared by every drill. Once any drill has cleared it, later drills skip the
	/// mirroring step until something sets it true again.
	/// </summary>
	public static bool flip = true;

	protected override void  Start()
	{
		base.Start();
		
		bossHead = PlayScene.instance.GetBossHeadTransform();

		// initJointPos is where the latch point goes back to after each detach.
		if (drillBitPos1 == null)
			drillBitPos1 = theTransform;
		initJointPos = drillJointPos1.transform.localPosition;

		if (drillBitPos2 == null)
			drillBitPos2 = theTransform;

		// Any upgrade level above zero enlarges x and y by the same factor and leaves z at 1.
		if (weaponLevelInInt > 0)
			theTransform.localScale = new Vector3(upgradeScale, upgradeScale, 1);

		StartCoroutine("PlayStartSound");
	}

	protected virtual IEnumerator PlayStartSound()
	{
		yield return new WaitForSeconds(startSoundDelay);

		GHTool.PlaySound(creationSounds, this.transform.position);
		Debug.Log("starting");
	}

	protected override void  Update()
	{
		base.Update();

		// Retries each frame until the boss exists. Until then MoveAndLook returns at once.
		if (bossHead == null || boss == null)
		{
			boss = PlayScene.instance.GetBoss();
			if (boss != null)
			{
				bossHead = boss.head.transform;
			}
		}
	}

	public override void DoSlash(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos)
	{
		MoveAndLook(iTouchedGO, iBeganPos, iEndedPos);
	}

	public void MoveAndLook(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos)
	{
		if (bossHead == null)
			return;

		Vector3 sinkDir = bossHead.position - theTransform.position;

		if (flip)
		{
			transform.rotation = Quaternion.identity;
			flipped = false;

			// Mirrors the sprite when the head lies to the right. Only the sign of scale.x
			// changes, so an upgraded scale keeps its size.
			if (sinkDir.x > 0)
			{
				flipped = true;
			}

			flip = false;

			Vector3 scale = theTransform.localScale;

			if (flipped)
			{
				if (scale.x > 0)
					scale.x *= -1;
			}
			else
			{
				if (scale.x < 0)
					scale.x *= -1;
			}

			theTransform.localScale = scale;
		}

		// 0.04 is 0.2 units squared. Closer than that, the current rotation is kept.
		if (sinkDir.sqrMagnitude > drillHeadSqrMagnitude)
		{
			Quaternion rot = Quaternion.LookRotation(sinkDir, new Vector3(0, 0, -1));
			// Keeps only the z and w parts, so the drill turns only within the screen plane.
			rot.x = 0;
			rot.y = 0;
			transform.rotation = rot;
		}
		
		// The swipe end is pushed 0.21 units toward the head, and z is held at -0.48.
		Vector3 pos = iEndedPos;
		pos.x += sinkDir.normalized.x * 0.21f;
		pos.y += sinkDir.normalized.y * 0.21f;
		pos.z = -0.48f;

		// A factor of 0.5 closes half the gap per call. For example, a gap of 1 shrinks to 0.5,
		// then to 0.25.
		this.gameObject.transform.position = Vector3.Lerp(
			this.gameObject.transform.position, pos, 0.5f);
	}

	protected override void  OnTriggerEnter(Collider iCollider)
	{
		GameObject attackExp = null;

		if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART && !hasCollided)
		{
			StartCoroutine("ResetCollisionTimer");
			attackExp = GetExplosionPrefabOnBoss();

			SendBossDamage(iCollider);
			
			// The chance roll is made on every body-part hit, but only an object named "head"
			// latches.
			if (Random.value <= jointChance)
				if (iCollider.gameObject.name == "head")
				{
					FixedJoint j = drillJointPos1.AddComponent<FixedJoint>();
					j.breakForce = jointBreakForce;
					j.connectedBody = iCollider.rigidbody;
					// Slides the latch point over the whole latch: 0.5 × 4 = 2 seconds with the
					// defaults.
					GHTool.MoveTo(drillJointPos1, drillJointPos2.transform.localPosition,
						hitCoolDownTime * maxJointHit);
					
					drillJoint = j;
				}
		}

		// drillJoint may still hold a latch made on an earlier hit.
		if (attackExp != null && drillJoint != null)
		{
			DoExplosion(attackExp, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, drillJoint.transform.position);
		}
	}
	
	protected virtual IEnumerator ResetCollisionTimer()
	{
		hasCollided = true;
		
		yield return new WaitForSeconds(hitCoolDownTime);

		// The joint is null when no latch happened, or when Unity destroyed it after breakForce
		// was exceeded; then the next latch starts afresh.
		if (drillJoint == null)
		{
			hasCollided = false;
			jointHitCount = 0;
			GHTool.StopAnimation(drillJointPos1);
			drillJointPos1.transform.localPosition = initJointPos;
			yield break;
		}

		BodyPart attachedPart = drillJoint.connectedBody.GetComponent<BodyPart>();
		if (attachedPart != null)
		{
			// Restarts before the damage, so hasCollided stays true for the whole time the drill
			// is latched.
			StartCoroutine("ResetCollisionTimer");

			GameObject explosionPrefab = GetExplosionPrefabOnBoss();
			SendBossDamage(attachedPart);

			if (explosionPrefab != null && drillJoint != null)
			{
				DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, drillJoint.transform.position);
			}
		}
		// With maxJointHit 4, the fourth round destroys the joint. The timer run already queued
		// then finds drillJoint null and resets hasCollided.
		if (++jointHitCount == maxJointHit)
		{
			jointHitCount = 0;
			Destroy(drillJoint);
			if (detachExplosionPrefab != null)
			{
				DoExplosion(detachExplosionPrefab, detachExplosionForce, detachExplosionTorque, detachExplosionRadius, detachExplosionUpwardMult, drillJointPos2.transform.position);
			}
			drillJointPos1.transform.localPosition = initJointPos;
		}
	}
}

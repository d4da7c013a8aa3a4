/*
 * Fries the boss when a dragged body part lingers in this trigger. OnTriggerStay adds time while a
 * dragged part stays inside. At timeToHold it calls StartBossFryer, which locks the boss at
 * bossHoldPosition, shrinks it to 0.8 scale, starts bubbles and runs FryBoss. FryBoss damages the
 * boss five times over fryBossTime and waits out the beep. EndBossFryer then releases the boss,
 * adds smoke, rescales the boss toward one and spins it. isFrying blocks a new fry while one is
 * running.
 */
using UnityEngine;
using System.Collections;

public class FastFoodDeepFryerScript : StageObjectScript {
	public float timeToHold = 1f;
	public float fryBossTime = 1f;
	public float deepFryerDamage = 15f;
	public float coinPerDamage = 3f;
	
	public Transform bossHoldPosition;
	
	protected float timerToHold;
	
	public GameObject bigBubblePS;
	
	protected bool isFrying;
	
	public AudioClip boilingSound;
	public AudioClip beepSound;
	
	public GameObject bossButtSmokePrefab;
	
	/// <summary>
	/// timerToHold is shared, so two dragged parts inside at once each add time per physics step
	/// and fill it about twice as fast.
	/// </summary>
	protected virtual void OnTriggerStay( Collider iCollider ) {
		if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART) {
			DraggableObject script;
			script = iCollider.gameObject.GetComponent (typeof(DraggableObject)) as DraggableObject;
			if (script != null && script.isBeingDragged) {
				timerToHold += Time.deltaTime;
				if (timerToHold >= timeToHold && ! isFrying) {
					timerToHold = 0f;
					StartBossFryer();
				}
			}
		} 
	}
	
	/// <summary>
	/// The timer resets only when the leaving part is still being dragged; parts released inside
	/// keep the count.
	/// </summary>
	protected virtual void OnTriggerExit( Collider iCollider ) {
		if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART) {
			DraggableObject script;
			script = iCollider.gameObject.GetComponent (typeof(DraggableObject)) as DraggableObject;
			if (script != null && script.isBeingDragged) {
				timerToHold = 0f;
				print ("cancelling boss fry");
			}
		}
	}
	
	protected virtual void StartBossFryer()
	{
		isFrying = true;
		PlayScene.instance.GetBoss().LockBoss(true);
		PlayScene.instance.GetBoss().gameObject.transform.position = bossHoldPosition.position;
		PlayScene.instance.GetBoss().transform.localScale = Vector3.one * 0.8f;
		if(bigBubblePS != null)
		{
			bigBubblePS.GetComponent<ParticleEmitter>().emit = true;
		}
		StartCoroutine(FryBoss(fryBossTime));
		// Objective 13 completes only if it is currently showing.
		ObjectiveInfo info = GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective13);
		if(info.objectiveState == ObjectiveState.Showing)
		{
			GameModel.instance.CompleteObjective(ObjectiveID.Objective13);	
		}
	}
	
	protected IEnumerator FryBoss(float time)
	{
		if(boilingSound != null)
		{
			GHTool.PlaySound(boilingSound, transform.position);
		}
		PlayScene.instance.GetBoss().changeBossColour(new Color(1f, 0.5f, 0.5f, 1f), time);
		// Damage is dealt at the start of each slice. With the defaults (1 s, 15 damage) that
		// gives 75 damage at 0, 0.2, 0.4, 0.6 and 0.8 s.
		int damageBossIterations = 5;
		for(int i=0;i<damageBossIterations;i++)
		{
			PlayScene.instance.GetBoss().AttackBoss(deepFryerDamage, coinPerDamage, WoundID.None, WeaponID.StageWeapon, PlayScene.instance.GetBoss().head);
			yield return new WaitForSeconds(time / damageBossIterations);
		}
		
		if(beepSound != null)
		{
			GHTool.PlaySound(beepSound, transform.position);
			// The boss stays locked until the beep finishes playing.
			yield return new WaitForSeconds(beepSound.length);
		}
		EndBossFryer();		
	}
	
	protected virtual void EndBossFryer()
	{
		if(bigBubblePS != null)
		{
			bigBubblePS.GetComponent<ParticleEmitter>().emit = false;
		}
		timerToHold = 0f;
		if(bossButtSmokePrefab != null)
		{
			GameObject g = Instantiate(bossButtSmokePrefab, PlayScene.instance.GetBoss().body.transform.position + Vector3.forward * 0.01f, Quaternion.identity) as GameObject;
			g.transform.parent = PlayScene.instance.GetBoss().body.transform;
		}
		PlayScene.instance.GetBoss().UnlockBoss();
		isFrying = false;
		GHTool.MoveTo(PlayScene.instance.GetBoss().gameObject, Vector3.forward * -0.5f, 0.1f);
		GHTool.ScaleTo(PlayScene.instance.GetBoss().gameObject, Vector3.one, 0.40f);
		// Spinning begins after the unlock so the forces act on a free body.
		StartCoroutine(addSpinToBoss(5));
	}
	
	/// <summary>
	/// Each step adds a fixed z torque plus an upward push rotated by 155°·i. With 5 steps the
	/// angles are 0, 155, 310, 465 and 620 degrees, 0.4 s apart.
	/// </summary>
	protected IEnumerator addSpinToBoss(int iterations)
	{
		float angle = 155f;
		for (int i = 0; i < iterations; i++)
		{
			PlayScene.instance.GetBoss().body.gameObject.rigidbody.AddTorque(Vector3.forward * 1000);
			Quaternion rotation = Quaternion.AngleAxis(angle * i, Vector3.forward);
			
			PlayScene.instance.GetBoss().body.gameObject.rigidbody.AddForce(rotation * (Vector3.up * 2000), ForceMode.Acceleration);
			yield return new WaitForSeconds(0.4f);
		}
	}
}

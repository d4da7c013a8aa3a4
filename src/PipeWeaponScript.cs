/*
 * Melee pipe that shakes the boss and sprays water at intervals. A body-part hit at a squared
 * speed of at least minVelocityToVibrate counts as one hit and starts a vibration, which Update
 * plays out as alternating sideways pushes on the boss's head and body. After numOfHits hits, the
 * water runs for timerStayOn seconds and the count resets. A fast pipe can also sever the boss's
 * head when the boss dies.
 */
using UnityEngine;

public class PipeWeaponScript : MeleeWeaponScript {
	protected float minVelocityToVibrate = 10f;
	protected float timesToVibrate = 10f;
	public float[] vibrateForce = {2000f, 2000f};
	protected float timeBetweenVibration = 0.02f;
	protected float vibrateDelay = 0f;
	protected float vibrateNum = 0;
	protected bool waterOn = false;
	
	protected float crankAngle = 90f;
	public GameObject crankOff;
	public GameObject crankOn;
	
	protected float numOfHits = 10f;
	protected float hitsLeft;
	
	protected float direction = 1f;
	
	protected float timerStayOn = 3f;
	protected float timerWater = 0f;
	
	BossScript boss;
	
	protected override void Start () {
		base.Start();
		boss = PlayScene.instance.GetBoss();
		hitsLeft = numOfHits;
		
		// The handler is removed from the static delegate in OnDestroy, so a destroyed pipe is not
		// called when the boss dies.
		BossScript.bossDeathDelegate += bossDeathHandler;
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		BossScript.bossDeathDelegate -= bossDeathHandler;
	}
	
	protected override void Update () {
		base.Update();
		
		if (vibrateDelay > 0) {
			vibrateDelay -= Time.deltaTime;
		}
		
		if (boss != null && vibrateNum > 0 && vibrateDelay <= 0) {
			// The force fades linearly and flips sign with each pulse. With vibrateNum 10 and a
			// level force of 2000, the pushes are 2000, 1800 ... 200 in size, at most one pulse
			// per 0.02 s.
			boss.head.rigidbody.AddRelativeForce(vibrateForce[weaponLevelInInt] * (vibrateNum/timesToVibrate) * direction, 0f, 0);
			boss.body.rigidbody.AddRelativeForce(vibrateForce[weaponLevelInInt] * (vibrateNum/timesToVibrate) * direction, 0f, 0);
			
			vibrateNum--;
			vibrateDelay = timeBetweenVibration;
			
			direction *= -1;
		}
		
		// Hits during the water phase keep lowering hitsLeft below zero, but the reset below sets
		// it back to numOfHits.
		if (hitsLeft <= 0 && !waterOn) {
			if (crankOn != null && crankOff != null) {
				// The crank sprites are swapped by making one transparent and the other opaque.
				crankOff.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0);
				crankOn.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
			}
			// Needs a child named WaterPS and an AudioRepeatScript on this object.
			this.gameObject.transform.Find("WaterPS").particleSystem.enableEmission = true;
			this.gameObject.GetComponent<AudioRepeatScript>().StartLoop();
			waterOn = true;
		}
		
		if (waterOn) {
			timerWater += Time.deltaTime;
		} 
		
		if (timerWater >= timerStayOn) {		
			hitsLeft = numOfHits;
			if (crankOn != null && crankOff != null) {
				crankOn.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0);
				crankOff.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
			}
			this.gameObject.transform.Find("WaterPS").particleSystem.enableEmission = false;
			this.gameObject.GetComponent<AudioRepeatScript>().StopLoop();
			waterOn = false;
			timerWater = 0;
		}
	}
	
	protected override void OnCollisionEnter(Collision iCollision)
	{		
		base.OnCollisionEnter(iCollision);
		var velocitySqrMag = gameObject.rigidbody.velocity.sqrMagnitude;
		
		// The threshold is compared with the squared speed, so 10 means a speed of about 3.2.
		if (velocitySqrMag >= minVelocityToVibrate)
		{
			if (boss != null && iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
			{
				hitsLeft--;
				vibrateNum = timesToVibrate; 
			}
		}
		
	}
	
	private void bossDeathHandler(bool iIsDramaticKill, BossID iBossID, WeaponID iWeaponID, BodyPart iBodyPart) {
		if(GameModel.IsRatedR())
		{
			// The head is severed along the pipe's velocity only in rated-R mode and only when the
			// squared speed is 50 or more, a speed of about 7.1.
			if (gameObject.rigidbody.velocity.sqrMagnitude >= 50f)
			{
				PlayScene.instance.GetBoss().SeverBossLimb(BodyPartType.Head, gameObject.rigidbody.velocity, false);
			}
		}
	}
	
}

/*
 * Drives a shotgun-style launcher from touch input. OnBegan places it near the touch point, turns
 * it toward the boss head and mirrors it to face the boss. OnMoved re-aims it at the finger and
 * fires automatically once initialAutoFireTimer and coolDownTimer are both at or below zero.
 * OnEnded fires one click shot if allowed, then parks the launcher off screen. Each shot spends
 * one ammo but spawns bulletsPerShot[level] projectiles through CreateWeapon, and an empty
 * magazine calls ReloadGun and cancels the shot.
 */
using UnityEngine;

public class AA12WeaponManagerScript : GunWeaponManager {
	public int[] bulletsPerShot = new int[2];
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	// Use this for initialization
	protected override void Start() {
		
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	public override void WeaponManagerAction( GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType )
	{
		float coolDownTriggerClick = coolDownClick[GetWeaponLevel ()];
		float coolDownTriggerAutoFire = coolDownAutoFire [GetWeaponLevel ()];
		bool fireProjectile = false;
		justReloaded = false;
	
		if(!boss)
	    {
	      boss = PlayScene.instance.GetBoss (); 
	    }
		if (iTouchType == TouchType.OnBegan) {
			
			weaponActive = true;
			
			Vector3 dirPos = Vector3.zero;
			if ( boss != null ) {
				// Offsets the launcher 0.3 units from the touch toward the boss head; with no
				// boss, dirPos stays zero and the launcher sits on the touch point.
				dirPos = (boss.head.transform.position - iBeganPos).normalized;
			}
			Vector3 launcherPos = iBeganPos + dirPos * 0.3f;
			
			if (!isGunInFrontOfBoss)
			{
				launcherPos.z = -0.48f;
			}
			else
			{
				launcherPos.z = -0.54f;
			}
			
			theTransform.position = launcherPos;
			
			if ( boss != null ) {
				RotateLauncher( theTransform.position - boss.head.transform.position );
				flipScale = 1.0f;
				// flipScale is -1 when the head lies left of the launcher; taking Abs of scale.x
				// first keeps repeated touches from flipping it back.
				if(boss.head.transform.position.x < theTransform.position.x)
				{
				  flipScale = -1.0f;
				}
				
				Vector3 scale = theTransform.localScale;
				theTransform.localScale = new Vector3(flipScale * Mathf.Abs(scale.x), scale.y, scale.z);
			}
			
			initialAutoFireTimer = coolDownInitialAutoFire;
		}
		else if (iTouchType == TouchType.OnMoved) {
			Vector3 direction = iEndedPos - theTransform.position;
			RotateLauncher( direction );
			
			if (initialAutoFireTimer <= 0 && coolDownTimer <= 0) 
			{	
				fireProjectile = true;
				coolDownTimer = coolDownTriggerAutoFire;
			}
		}
		else if (iTouchType == TouchType.OnEnded) {
			if (allowManualFiring) {
				if (coolDownTimer <= 0) 
				{
					fireProjectile = true;
					coolDownTimer = coolDownTriggerClick;
				}
			}
		}
		
		if (ammoRemain <= 0)
		{
			ReloadGun();
			fireProjectile = false;
			
			if (WeaponTrigger != null)
			{
				// TriggerRotated pairs each pull rotation with one release, so the trigger never
				// drifts; both the out-of-ammo path and the touch-end path restore it.
				if (TriggerRotated) 
				{	
					WeaponTrigger.transform.Rotate(0f, 0f, flipScale * Mathf.Abs(TriggerRotation));
					TriggerRotated = false;
				}
			}
		}
		
		
		if (fireProjectile) 
		{
			ammoRemain--;
			
			if (WeaponTrigger != null)
			{
				if (!TriggerRotated) 
				{	
					WeaponTrigger.transform.Rotate(0f, 0f, -1.0f * flipScale * Mathf.Abs(TriggerRotation));
					TriggerRotated = true;
				}
			}
			// AA12 gun fire multiple projectiles per shot
			int fireCount = bulletsPerShot[GetWeaponLevel()];
			
			for(int i = 0; i < fireCount; i++)
			{
				WeaponScript newWeapon = CreateWeapon (iTouchedGO, theTransform.position, iEndedPos, launchForce, iTouchType);
				// A null projectile returns at once, skipping the remaining pellets, the pump,
				// kick and shell effects, and the OnEnded reset below.
				if (newWeapon == null) 
				{
					return;
				}
			}
			
			if( pumpDelay.Length > 0 ) {
				DoPump( pumpDelay[GetWeaponLevel ()] );
			}
			
			if( kickDist.Length > 0 && kickTime.Length > 0 ) {				
				DoKick( iEndedPos - theTransform.position );
			}	
			
			if ( bulletShellPrefab != null && bulletShellPopTransform != null ) {
								
				PopBulletShell( bulletShellPopTransform.position );
			}		
		}
		
		if (iTouchType == TouchType.OnEnded) {
		
			theTransform.position = GHConst.POS_OFF_SCREEN;
			
			if (WeaponTrigger != null) {
				if (TriggerRotated) {
					WeaponTrigger.transform.Rotate(0f, 0f, flipScale * Mathf.Abs(TriggerRotation));
					TriggerRotated = false;
				}
			}
			weaponActive = false;
		}
	}
}

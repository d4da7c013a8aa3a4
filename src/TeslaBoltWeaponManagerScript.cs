/*
 * Aims and fires a lightning gun whose lightning child is turned toward the boss head every frame.
 * A bolt collider, disabled at start, turns itself off and sets isShockingBoss when it touches a
 * boss body part. The lightning collider starts the boss's electrified action when it enters a
 * trigger and stops it when it leaves. WeaponManagerAction places the gun near the touch on press
 * and turns it while dragging, with auto-fire gated by timers. It allows a manual shot on release,
 * reloads when ammo runs out and parks the gun off screen once the touch ends.
 */
using UnityEngine;

public class TeslaBoltWeaponManagerScript : GunWeaponManager
{
    public ColliderDelegate boltCollider;
    public LightningScript lightning;
    public ColliderDelegate lightningCollider;
    private bool isShockingBoss = true;

    protected override void Start()
    {
        base.Start();
        boltCollider.collider.enabled = false;
        // boltCollider and lightningCollider must be assigned before Start, which disables the
        // bolt and subscribes the handlers.
        boltCollider.onTriggerEnter += OnTriggerEnterHandler;
        lightningCollider.onTriggerEnter += ShockBoss;
        lightningCollider.onTriggerExit += StopShockBoss;
    }

    private void OnTriggerEnterHandler(Collider collider)
    {
        if (collider.tag == GHConst.TAG_BODY_PART)
        {
            boltCollider.collider.enabled = false;
            isShockingBoss = true;
        }
    }

    private void ShockBoss(Collider collider)
    {
            // Reacts to any collider entering the lightning trigger, without a tag check.
            if (boss != null)
            {
                boss.PlayElectrifiedAction(true);
            }
    }

    private void StopShockBoss(Collider collider)
    {
        if (boss != null)
        {
            boss.StopElectrifiedAction();
        }
    }

    /// <summary>
    /// Runs after every Update, so the aim uses this frame's muzzle and head positions.
    /// </summary>
    private void LateUpdate()
    {
        if (isShockingBoss && boss != null)
        {
            // Angle from world up to the muzzle-to-head vector, less the muzzle's own z turn (added
            // back when the gun is mirrored) and 90, so that the local lightning points at the head.
            Vector3 vec = muzzleTransform.position - boss.head.transform.position;
            float angle = Vector3.Angle(vec, Vector3.up);
            lightning.gameObject.transform.localEulerAngles = new Vector3(0, 0, angle - flipScale * muzzleTransform.eulerAngles.z-90f);
        }
    }

    public override void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
    {
        float coolDownOnClick = coolDownClick[GetWeaponLevel()];
        float coolDownOnMoved = coolDownAutoFire[GetWeaponLevel()];
        bool fireFlag = false;
        justReloaded = false;

        // The boss is looked up once and kept; Unity's bool conversion also treats a destroyed
        // boss as missing.
        if (!boss)
        {
            boss = PlayScene.instance.GetBoss();
        }

        if (iTouchType == TouchType.OnBegan)
        {
            weaponActive = true;
            Vector3 toVec = Vector3.zero;
            if (boss != null)
            {
                toVec = (boss.head.transform.position - iBeganPos).normalized;
            }
            // The muzzle sits 0.3 units from the touch toward the boss head; a z of -0.54 or -0.48
            // sets whether it draws in front of or behind the boss.
            Vector3 muzzlePos = iBeganPos + toVec * 0.3f;
            if (isGunInFrontOfBoss)
            {
                muzzlePos.z = -0.54f;
            }
            else
            {
                muzzlePos.z = -0.48f;
            }
            theTransform.position = muzzlePos;	
			
			if ( boss != null )
			{
            	RotateLauncher(theTransform.position - boss.head.transform.position);
	            flipScale = 1.0f;
	            // flipScale is -1 when the head is to the left of the gun and 1 otherwise; it
	            // mirrors the gun here and is reused by LateUpdate and the trigger reset.
	            if (boss.head.transform.position.x < theTransform.position.x)
	            {
	                flipScale = -1.0f;
	            }
	            Vector3 scale = theTransform.localScale;
	            theTransform.localScale = new Vector3(flipScale * Mathf.Abs(scale.x), scale.y, scale.z);
			}
            initialAutoFireTimer = coolDownInitialAutoFire;
        }
        else if (iTouchType == TouchType.OnMoved)
        {
            Vector3 directionVec = iEndedPos - theTransform.position;
            RotateLauncher(directionVec);

            // Dragging fires only after the initial delay and the cooldown have both run out, then
            // restarts the cooldown with this level's auto-fire value.
            if (initialAutoFireTimer <= 0 && coolDownTimer <= 0)
            {
                fireFlag = true;
                coolDownTimer = coolDownOnMoved;
            }
        }
        else if (iTouchType == TouchType.OnEnded)
        {
            if (allowManualFiring)
            {
                if (coolDownTimer <= 0)
                {
                    fireFlag = true;
                    coolDownTimer = coolDownOnClick;
                }
            }
        }

        //when the ammo is 0, player cannot fire weapon
        if (ammoRemain <= 0)
        {
			ReloadGun() ;
            fireFlag = false;
            if (WeaponTrigger != null)
            {
                if (TriggerRotated)
                {
                    WeaponTrigger.transform.Rotate(0f, 0f, flipScale * Mathf.Abs(TriggerRotation));
                    TriggerRotated = false;
                }
            }
        }

        if (iTouchType == TouchType.OnEnded)
        {
            // Releasing the touch parks the gun off screen and undoes any trigger turn.
            theTransform.position = GHConst.POS_OFF_SCREEN;	
            if (WeaponTrigger != null)
            {
                if (TriggerRotated)
                {
                    WeaponTrigger.transform.Rotate(0f, 0f, flipScale * Mathf.Abs(TriggerRotation));
                    TriggerRotated = false;
                }
            }
			weaponActive = false;
        }
    }
}

/*
 * Adds a charging effect to a flak cannon. The effect is hidden for 0.3 seconds whenever both fire
 * timers have run out, then shown again, with a charge sound if the touch is still held.
 * beingTouched is set before the base action on press and cleared after it on release.
 */
using UnityEngine;
using System.Collections;

public class TeslaGunWeaponManager : FlakcannonWeaponManagerScript
{
    public GameObject chargePS;

    private bool beingTouched;
    public AudioClip chargeSound;

    protected override void Start()
    {
        base.Start();
        chargePS.SetActive(true);
    }

    public override void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
    {
        if (coolDownTimer <= 0 && initialAutoFireTimer <= 0)
        {
            StartCoroutine("DisableForABit", chargePS);
        }
        if (iTouchType == TouchType.OnBegan)
        {
            beingTouched = true;
        }
        base.WeaponManagerAction(iTouchedGO, iBeganPos, iEndedPos, iTouchType);
        if (iTouchType == TouchType.OnEnded)
        {
            beingTouched = false;
        }
    }
 
    private IEnumerator DisableForABit(UnityEngine.GameObject go)
    {
        go.SetActive(false);
        yield return new UnityEngine.WaitForSeconds(0.3f);
        if (beingTouched)
        {
            GHTool.PlaySound(chargeSound);
        }
        go.SetActive(true);
    }
}

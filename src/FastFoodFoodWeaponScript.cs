/*
 * A food projectile that, after a 0.5 s arming delay, fattens the boss and plays chewing when it
 * hits a body part, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class FastFoodFoodWeaponScript : WeaponScript {
	private bool enabledFood;
	public float velocityToDestroy = 1.1f;
	protected override void Start ()
	{
		base.Start();
		
		StartCoroutine(waitAndEnable(0.5f));
	}
	
	protected IEnumerator waitAndEnable(float time)
	{
		yield return new WaitForSeconds(time);
		enabledFood = true;
	}
	
	protected override void OnCollisionEnter(Collision iCollision)
	{
		// Contacts in the first 0.5 s after Start are ignored, including body-part hits.
		if(enabledFood)
		{
			if(iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
			{
				PlayScene.instance.GetBoss().MakeBossFatWithChanceToPukeAndExplode(25);
				PlayScene.instance.GetBoss().PlayChewingAction(3);
				// The effect appears 0.1 below and 0.2 toward negative z from the boss head, not
				// at the food.
				PlayScene.instance.InstantiateManagedGO(destroyPSPrefab, PlayScene.instance.GetBoss().head.gameObject.transform.position + Vector3.down * 0.1f + Vector3.back * 0.2f, transform.rotation);
				DestroyWeapon();
			}
			else if(iCollision.relativeVelocity.sqrMagnitude > velocityToDestroy)
			{
			}
		}
	}
	
	public override void DestroyWeapon()
	{
		base.DestroyWeapon();
	}
}

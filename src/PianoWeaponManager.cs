/*
 * Creates a piano above the point where a touch ended and lets it fall, counting it against the
 * level's maximum. When maxCountPreventsCreation is false and the count is already at the maximum,
 * an older weapon of this ID is passed to RemoveWeaponGO before the new one is made.
 */
using UnityEngine;
using System.Collections;

public class PianoWeaponManager : WeaponManager {
	protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType) {
		WeaponScript weaponScript = null;
		
		int tWeaponLevelNum = GetWeaponLevel();
		bool tShouldInstantiate = false;
		if (currentWeaponCount < maximumCount[tWeaponLevelNum] || !maxCountPreventsCreation) {
			tShouldInstantiate = true;
		}
		GameObject instWeapon;
		if (tShouldInstantiate && (currentWeaponCount >= maximumCount[tWeaponLevelNum]) && !maxCountPreventsCreation) {
			if (weaponPrefab.GetComponent<WeaponScript>() != null) {
				WeaponManagerHandler.RemoveWeaponGO(weaponID, weaponPrefab.GetComponent<WeaponScript>().destroyTime);
			}
		}
		
		if (tShouldInstantiate) {
			instWeapon = WeaponManagerHandler.InstantiateWeapon(weaponPrefab);
			if (instWeapon != null) {
				weaponScript = instWeapon.GetComponent<WeaponScript>();
				weaponScript.destroyWeaponDelegate += DestroyWeaponHandler;
				currentWeaponCount++;
				
				// The piano starts at height 2, at the touch's final x.
				Vector3 pos = iEndedPos;
				pos.y = 2f;
				weaponScript.InitWeaponScript(iTouchedGO, pos, (WeaponLevel)GetWeaponLevel());
				
				StartCoroutine(dropIn(instWeapon));
			}
		}
		
		return weaponScript;
	}
	
	IEnumerator dropIn(GameObject GO)
	{
		// For 0.6 s the collider is a trigger, so the falling piano passes through other objects
		// before it becomes solid. On the Spaceship stage it is also given a downward speed of 4.
		GO.GetComponent<Collider>().isTrigger = true;
		if (PlayScene.instance.GetCurrentStageID() == StageID.Spaceship && GO.rigidbody != null) {
			GO.rigidbody.velocity = new Vector3(0f, -4f, 0f);
		}
		
		yield return new WaitForSeconds(.6f);
		GO.GetComponent<Collider>().isTrigger = false;
	}
}

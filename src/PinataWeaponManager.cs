/*
 * Creates a pinata just below the roof above the midpoint of a swipe and launches it. A negative
 * maximumCount means no limit. When maxCountPreventsCreation is false and a positive limit is
 * reached, an older weapon is passed to RemoveWeaponGO. With registerWeapon false, the pinata is
 * instantiated directly instead of through WeaponManagerHandler.
 */
using UnityEngine;

public class PinataWeaponManager : WeaponManager {
	protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType) {
		WeaponScript weaponScript = null;
		
		int tWeaponLevelNum = GetWeaponLevel();
		bool tShouldInstantiate = false;
		if (currentWeaponCount < maximumCount[tWeaponLevelNum] || maximumCount[tWeaponLevelNum] < 0 || !maxCountPreventsCreation) {
			tShouldInstantiate = true;
		}
		if (tShouldInstantiate && maximumCount[tWeaponLevelNum] > 0 && (currentWeaponCount >= maximumCount[tWeaponLevelNum]) && !maxCountPreventsCreation) {
			if (weaponPrefab.GetComponent<WeaponScript>() != null) {
				WeaponManagerHandler.RemoveWeaponGO(weaponID, weaponPrefab.GetComponent<WeaponScript>().destroyTime);
			}
		}
		
		if (tShouldInstantiate) {
			GameObject instWeapon = null;
			if (registerWeapon) {
				instWeapon = WeaponManagerHandler.InstantiateWeapon(weaponPrefab);
			} else {
				instWeapon = Instantiate(weaponPrefab) as GameObject;
			}
			if (instWeapon != null) {
				weaponScript = instWeapon.GetComponent<WeaponScript>();
				weaponScript.destroyWeaponDelegate += DestroyWeaponHandler;
				
				currentWeaponCount++;
				
				// Example: a swipe from x 1 to x 3 puts the pinata at x 2, 0.4 below the roof.
				Vector3 pos = iBeganPos + (iEndedPos - iBeganPos)/2f;
				pos.y = PlayScene.instance.getStageRoofY() - 0.4f;
				weaponScript.InitWeaponScript(pos, GetWeaponLevel());
				
				if (weaponScript != null && weaponScript.rigidbody != null) {
					var dist = iEndedPos - iBeganPos;
					LaunchWeapon(weaponScript, dist, iLaunchForce, tapToAutoAim);
				}
			}
		}
		
		return weaponScript;
	}
	
	protected override void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim) {
		var finalLaunchVector = Vector3.zero;
		// The launch direction has three cases. A swipe longer than about 0.03 uses the swipe
		// itself, a tap with auto-aim aims at the boss, and any other tap is a whack that pops the
		// pinata nearly straight up.
		if (iLaunchVector.sqrMagnitude > 0.001f) {
			finalLaunchVector = iLaunchVector;
		} else if (iTapToAutoAim) {
			// TAP-TO-THROW
			BossScript boss = PlayScene.instance.GetBoss();
			if (boss == null) {
				// Without a boss, no force is applied at all.
				return;
			}
			// Picks a random point on the line from the body to the head: a Random.value of 0
			// gives the body and 1 gives the head.
			Vector3 bossPartPos = (boss.head.transform.position - boss.body.transform.position) * Random.value + boss.body.transform.position;
			Vector3 weaponPos = iWeaponScript.transform.position;
			finalLaunchVector = bossPartPos - weaponPos;
		}
		else if (iLaunchVector.sqrMagnitude < 0.001f) {
			//WACKING
			float xRangemin = -0.3f;
			float xRangemax = 0.3f;
			// (min - max) * r + max spans 0.3 down to -0.3; for example, r = 0.25 gives 0.15.
			float randx= ((xRangemin-xRangemax)*Random.value) + xRangemax;
			finalLaunchVector = new Vector3(randx, 1f, 0);
			
			//disable dragability
			DraggableObject draggableObject = iWeaponScript.GetComponent<DraggableObject>();
			if (draggableObject != null) {
				// Dragging is switched off for a whacked pinata, and the component is passed to
				// WaitAndEnableDragger.
				draggableObject.isDraggable = false;
				StartCoroutine(WaitAndEnableDragger(draggableObject));
			}
		}
		// VelocityChange adds iLaunchForce to the speed along the normalized direction regardless
		// of mass, so only the direction of the vector matters.
		iWeaponScript.rigidbody.AddForce(finalLaunchVector.normalized * iLaunchForce, ForceMode.VelocityChange);
	}
}

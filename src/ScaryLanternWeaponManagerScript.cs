/*
 * Spawns and throws lanterns. CreateWeapon applies the count cap: it creates a lantern under the
 * cap, always when the cap is negative, or always when maxCountPreventsCreation is off. In that
 * last case, reaching a positive cap asks the handler to remove an existing one. A swipe throws
 * along the swipe from 3 units behind its end. A tap aims at a random point between the boss's
 * body and head, or at the camera, and throws downward from above the camera. LaunchWeapon applies
 * an impulse along the vector plus a spin about z.
 */
using UnityEngine;

public class ScaryLanternWeaponManagerScript : WeaponManager 
{
	
    public int	torqueMultiplier = 50;

    protected override WeaponScript CreateWeapon( GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType )
    {
        if (iTouchedGO != null)
        {
            Debug.Log(iTouchedGO.gameObject.name);
        }

        WeaponScript weaponScript = null;
        int weaponLevel = GetWeaponLevel();
        bool allowToCreate = false;

        // With a cap of 3, a count of 3 and maxCountPreventsCreation off, creation is still
        // allowed, and the next check removes an existing lantern.
        if (currentWeaponCount < maximumCount[weaponLevel] || maximumCount[weaponLevel] < 0 || !maxCountPreventsCreation)
        {
            allowToCreate = true;
        }

        if (allowToCreate && maximumCount[weaponLevel] > 0 && (currentWeaponCount >= maximumCount[weaponLevel]) && !maxCountPreventsCreation && weaponPrefab.GetComponent<WeaponScript>() != null)
        {
            WeaponManagerHandler.RemoveWeaponGO(weaponID, weaponPrefab.GetComponent<WeaponScript>().destroyTime);
        }

        if (allowToCreate)
        {
            GameObject newWeaponObject = null;
            if (registerWeapon) 
            {
				newWeaponObject = WeaponManagerHandler.InstantiateWeapon(weaponPrefab);
            }
            else
            {
                newWeaponObject = Instantiate(weaponPrefab) as GameObject;
            }

            if (newWeaponObject != null)
            {
                weaponScript = newWeaponObject.GetComponent<WeaponScript>();
                weaponScript.destroyWeaponDelegate += DestroyWeaponHandler;
                currentWeaponCount++;


				BossScript bossScript;
				Vector3 launchVector = iEndedPos - iBeganPos;
				Vector3 camPosition = PlayScene.instance.mainCamera.transform.position;
				
				Vector3 spawnPosition = Vector3.zero;
				
				// A movement of 0.03 or less counts as a tap.
				if (launchVector.magnitude > 0.03f)
				{
					/*
					 * Swiped
					 */
					
					/**
					 * Moves the spawn up to stop the collider from detecting a touch
					 */
					spawnPosition = iEndedPos + launchVector.normalized * -3f;
					
				}
				else
				{
					/*
					 * Tapped
					 */
					if (tapToAutoAim) 
					{
						bossScript = PlayScene.instance.GetBoss();
						// Random.value from 0 to 1 picks a point on the line from the body to the
						// head.
						Vector3 rndPointOnBoss =  (bossScript.head.transform.position - bossScript.body.transform.position) 
							* Random.value + bossScript.body.transform.position;
						launchVector =  rndPointOnBoss - iEndedPos;
					}
					else 
					{
						launchVector = camPosition - iEndedPos;
					}
					
					// Negating any upward vector makes the throw point downward. The spawn, 3
					// units back along it, then sits above the camera.
					if (launchVector.y > 0)
					{
						launchVector = launchVector * -1f;
					}
					
					/**
					 * Doesn't work in protrait so no modifications made here
					 */
					spawnPosition = camPosition + launchVector.normalized * -3f;	
				}
				
				weaponScript.InitWeaponScript(spawnPosition, GetWeaponLevel());
				// Passes the launchForce field; iLaunchForce is not used.
				LaunchWeapon(weaponScript, launchVector, launchForce, tapToAutoAim);
				
				
				
            }
        }
        return weaponScript;		
    }
	
	protected override void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
    {
		iWeaponScript.rigidbody.AddForce(iLaunchVector.normalized * iLaunchForce, ForceMode.Impulse);
		
		// Add more spin
		iWeaponScript.rigidbody.AddTorque( Vector3.forward * iLaunchForce * torqueMultiplier, ForceMode.Impulse);	
	}
	
}

using UnityEngine;

public class SantaSleighWeaponManagerScript : WeaponManager {
	public float torqueMultiplier = 0.1f;
	public float santaSlowdown = 1.5f;
	
	protected override WeaponScript CreateWeapon( GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType )
	{
		if (iTouchedGO != null)
		{
			Debug.Log(iTouchedGO.gameObject.name);
		}
		
		WeaponScript weaponScript = null;
		int weaponLevel = GetWeaponLevel();
        bool allowToCreate = false;

        // Creation is allowed under the cap, when the cap is negative, or when the cap does not
        // block creation.
        if (currentWeaponCount < maximumCount[weaponLevel] || maximumCount[weaponLevel] < 0 || !maxCountPreventsCreation)
        {
            allowToCreate = true;
        }

        // At a positive cap that does not block creation, an older weapon of this kind is removed
        // to make room.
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


				/**
				 * Q: Why does these code exists here? 
				 * A: 
				 * Santa origin is on top-left corner
				 * The instantiated object is at top-right corner
				 * 
				 * The exact reason is that the santa prefab is located 
				 * on (-22.7186, 26.5765, 0) of the play scene.
				 * 
				 * The reason why we need to Instantiate the prefab at top-right
				 * corner is because the RotateCheck() script will cause the santa 
				 * to be recreated when it goes off the top-left corner. This should
				 * not be done when the prefab is in the middle of playscene!
				 */
				Vector3 launchVector = Vector3.zero;
				Vector3 spawnPosition = Vector3.zero;
				// The spawn offset is 1.5 times the camera's half height and that times the
				// aspect, e.g. size 10 at aspect 1.5 gives (22.5, 15).
				float camHeight = PlayScene.instance.mainCamera.orthographicSize * 1.5f;
				float aspect = PlayScene.instance.mainCamera.aspect;
				float camWidth = camHeight * aspect;
				Vector3 toSpawnOffSet = new Vector3(camWidth, camHeight, 0);
				
				/**
				 * Determines where to Instantiate santa
				 */
				if(iEndedPos.x > 0)
				{
					toSpawnOffSet.x = toSpawnOffSet.x *-1;
				}
				// The launch direction runs from the spawn offset to the touch point, shifted by
				// the same offset.
				launchVector = iEndedPos - toSpawnOffSet;
				spawnPosition = toSpawnOffSet; // Where santa is instantiated
				weaponScript.InitWeaponScript(spawnPosition, GetWeaponLevel());
				LaunchWeapon(weaponScript, launchVector, launchForce, tapToAutoAim);
            }
        }
		return weaponScript;
	}
	
    protected override void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
    {
		Vector3 launchVector = iLaunchVector;
		
		// A sleigh heading right is mirrored so it faces its travel.
		if (launchVector.x > 0) 
		{
			GHTool.ScaleBy(iWeaponScript.gameObject, new Vector3(-1, 1,1), 0);
		}
		
		// Only at level Two, half the sleighs wave and fly slower by santaSlowdown.
		if (GetWeaponLevel() == (int)WeaponLevel.Two && Random.value < 0.5) 
		{
			SantaSleighWeaponScript santaSleigh =  iWeaponScript.gameObject.GetComponent<SantaSleighWeaponScript>();
			santaSleigh.enableWavingSanta();
			iLaunchForce = iLaunchForce / santaSlowdown;
		}
		
		iWeaponScript.rigidbody.AddForce(launchVector.normalized * iLaunchForce, ForceMode.Impulse);
		
		// Add more spin
		iWeaponScript.rigidbody.AddTorque( Vector3.forward * iLaunchForce * torqueMultiplier, ForceMode.Impulse);
		
		/*
		 * Rotate model properly
		 */
        Quaternion orientRot = Quaternion.LookRotation(launchVector, new Vector3(0, 0, -1));
        // As with the dog head, only the roll about z is kept.
        orientRot.x = 0;
        orientRot.y = 0;
        iWeaponScript.transform.rotation = orientRot;
	}
}

/*
 * Drives a walking creature with a shovel and a gun that eats other weapons and fires them back at
 * the boss. WalkAround moves it in timed steps and turns it when a random step count runs out or
 * it stops moving, while Update aims the gun at the boss head each frame. Shovel contacts either
 * knock the boss upward or start EatItemEnum, which records an accepted weapon's prefab and sprite
 * and calls AddBar. When the bars overflow, the stored prefabs are shot at the boss and a garbage
 * box shows their images. The isShooting, isFlipping and isEating flags stop a new shovel action
 * from starting during the previous one.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CubWeaponScript : MeleeWeaponScript
{
    public WeaponID[] AcceptedWeaponIDs;
	
    public GameObject gunJoint;
    public Transform mouth;
    public GameObject shovel;
	
    private BossScript boss;

    /// <summary>
    /// Per-level pause, split into two halves around each step; indexed by weaponLevelInInt like
    /// eatTime.
    /// </summary>
    public float[] betweenStep;

    public float stepAmount = 1.25f;
    public int numOfStepsMin = 10;
    public int numOfStepsMax = 20;
	
    private int numOfSteps;
    private int currentStep;

    private bool dirRight = true;
    private float lastPosX;

    public string shovelUpImage;
    public string shovelDownImage;
    public float shovelForce;
    public float shovelForceObj;
	

    public AudioClip flipSound;

    public GameObject[] bars;
    private int barCount;
    public GameObject garbageBox;
    public Transform garbageSpot;
    /// <summary>
    /// Slots filled by EatItemEnum in eating order and handed to the garbage box and ShootBullets.
    /// </summary>
    private int[] garbageImagesID = new int[6];
    private tk2dSpriteCollectionData[] garbageCollections = new tk2dSpriteCollectionData[6];
    private GameObject[] CollectedGOs = new GameObject[6];

    public float[] eatTime;
    private bool isFlipping;
    private bool isEating;
    private bool isShooting;

    public AudioClip barAddSound;
    public AudioClip cubePopSound;
    public AudioClip eatItemSound;
    public AudioClip blowUpSound;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
		
        transform.rotation = Quaternion.identity;
        boss = PlayScene.instance.GetCurrentBoss();
	
        foreach (GameObject bar in bars)
        {
            bar.SetActive(false);
        }
		
        // Integer Random.Range excludes the maximum, so 10 and 20 give 10 to 19 steps before a
        // turn.
        numOfSteps = UnityEngine.Random.Range(numOfStepsMin, numOfStepsMax);
        StartCoroutine(WalkAround());
    }
    
    protected override void Update()
    {
        base.Update();
        AimAtBoss();
    }

    protected void AimAtBoss()
    {
        if (gunJoint != null) {
			
            if(boss == null) boss = PlayScene.instance.GetCurrentBoss();
			
            Vector3 aimPosition = (boss.head.transform.position - gunJoint.transform.position);

            // Facing left, the aim is mirrored in x and the body's x scale is briefly flipped
            // while the gun rotation is set, then the original scale is put back.
            if (!dirRight)
            {
                aimPosition.x *= -1;
                
                Vector3 _scale = transform.localScale;
                Vector3 _newScale = _scale;
                _newScale.x *= -1;
                transform.localScale = _newScale;
                
                Quaternion _rotation = Quaternion.LookRotation(aimPosition, new Vector3(0.0f, 0.0f, -1.0f));
                // Zeroing x and y keeps only the z and w parts of the look rotation.
                _rotation.x = 0;
                _rotation.y = 0;
                gunJoint.transform.rotation = _rotation;
                
                transform.localScale = _scale;
            }
            else
            {
                Quaternion _rotation = Quaternion.LookRotation(aimPosition, new Vector3(0.0f, 0.0f, -1.0f));
                _rotation.x = 0;
                _rotation.y = 0;
                gunJoint.transform.rotation = _rotation;
            }
			
			
        }
    }

    private IEnumerator FireAtBossEnum()
    {
        isShooting = true;
        
        yield return new WaitForSeconds(0.5f);

        foreach (GameObject bar in bars)
        {
            bar.SetActive(false);
        }

        StartCoroutine(ShootBullets());
    }

    private IEnumerator ShootBullets()
    {
        // Fires one instance per slot, 0.2 s apart, so six slots take about 1.2 s.
        for (int i = 0; i < CollectedGOs.Length; i++)
        {
            // Aim is recomputed for each shot, so a moving boss is still tracked.
            Vector3 aimPosition = (boss.head.transform.position - gunJoint.transform.position);
            GameObject newMissile = WeaponManagerHandler.InstantiateWeapon(CollectedGOs[i], gunJoint.transform.position);
            // The impulse is scaled by mass, giving each missile the same speed change of 10 along
            // the aim.
            newMissile.rigidbody.AddForce(aimPosition.normalized * 10 * newMissile.rigidbody.mass, ForceMode.Impulse);

            yield return new WaitForSeconds(0.2f);
        }
        
        isShooting = false;
    }

    private void FlipperUp(bool withSound)
    {
        isFlipping = true;

        GHTool.SwitchImageTo(shovel, shovelUpImage);
        if (withSound)
        {
            GHTool.PlaySound(flipSound, transform.position);
        }

        StartCoroutine(FlipperDownEnum());
    }

    private IEnumerator FlipperDownEnum()
    {
        // The shovel stays up 0.5 s, then isFlipping holds for another 0.25 s, so a new shovel
        // action can start 0.75 s after FlipperUp.
        yield return new WaitForSeconds(0.5f);

        GHTool.SwitchImageTo(shovel, shovelDownImage);

        yield return new WaitForSeconds(0.25f);
        
        isFlipping = false;
    }

    private void ApplyForceToBoss()
    {
        if (boss == null)
        {
            boss = PlayScene.instance.GetCurrentBoss();
        }

        // Upward impulse of shovelForce with a random side component; the integer Range gives -50
        // to 49.
        boss.body.rigidbody.AddForce(UnityEngine.Random.Range(-50, 50), shovelForce, 0, ForceMode.Impulse);
    }

    private IEnumerator EatItemEnum(WeaponScript iWeaponScript)
    {
        isEating = true;

        bool canEat = false;
		
        for (int i = 0; i < AcceptedWeaponIDs.Length; i++) {
            if (iWeaponScript.weaponID == AcceptedWeaponIDs[i]) {
                canEat =  true;
            }
        }

        if (canEat && iWeaponScript != null) {

            // Only the first six accepted items are stored; later ones are still eaten and counted
            // by AddBar.
            if (barCount < 6) {
                CollectedGOs[barCount] = GetWeaponPrefab(iWeaponScript.gameObject);
				
                if (iWeaponScript.gameObject.GetComponent<tk2dSprite>()) {
                    garbageImagesID[barCount] = iWeaponScript.gameObject.GetComponent<tk2dSprite>().spriteId;
                    garbageCollections[barCount] = iWeaponScript.gameObject.GetComponent<tk2dSprite>().Collection;
                }
            }
			
            // The item moves into the mouth and shrinks over the level's eat time; the shovel
            // flips at 25% of it and the item is destroyed at the end.
            GHTool.MoveTo(iWeaponScript.gameObject, mouth.position, eatTime[weaponLevelInInt]);
            GHTool.ScaleTo(iWeaponScript.gameObject, Vector3.zero, eatTime[weaponLevelInInt]);

            GHTool.PlaySound(eatItemSound, transform.position);

            yield return new WaitForSeconds(eatTime[weaponLevelInInt] * 0.25f);

            FlipperUp(false);

            yield return new WaitForSeconds(eatTime[weaponLevelInInt] * 0.75f);

            if (iWeaponScript != null)
            {
                Destroy(iWeaponScript.gameObject);
            }

            AddBar();
        } else if (iWeaponScript.gameObject.tag != GHConst.TAG_WALL && iWeaponScript.gameObject.rigidbody) {
            FlipperUp(true);

            iWeaponScript.gameObject.rigidbody.AddForce(UnityEngine.Random.Range(-50, 50), 
			                                            shovelForceObj * iWeaponScript.gameObject.rigidbody.mass, 
			                                            0, ForceMode.Impulse);
        }

        isEating = false;
    }

    private void PopOutBox()
    {
        GameObject garbageBoxTemp = Instantiate(garbageBox) as GameObject;

        if (garbageBoxTemp.GetComponent<CubGarbageBox>())
        {
            garbageBoxTemp.GetComponent<CubGarbageBox>().SetGarbageImages(garbageImagesID, garbageCollections);
        }
		
        garbageBoxTemp.transform.position = garbageSpot.position;


        Vector3 popForce = new Vector3(0, 0, 0);

        garbageBoxTemp.rigidbody.AddForce(popForce * garbageBoxTemp.rigidbody.mass, ForceMode.Impulse);
		
        GHTool.PlaySound(cubePopSound, transform.position);
		
    }

    protected IEnumerator WalkAround()
    {
        while(true) {
            yield return new WaitForSeconds(betweenStep[weaponLevelInInt] / 2);

            // Moving less than 0.001 in x since the last check counts as blocked and forces a turn
            // on this cycle.
            if (Mathf.Abs(lastPosX - transform.position.x) < 0.001)
            {
                currentStep = numOfSteps;
            }

            lastPosX = transform.position.x;

            if(currentStep >= numOfSteps) {
                SwitchDirection();
                currentStep = 0;
				
                numOfSteps = UnityEngine.Random.Range(numOfStepsMin, numOfStepsMax);
            }
			
            yield return new WaitForSeconds(betweenStep[weaponLevelInInt] / 2);
            float push = stepAmount;

            if(!dirRight) push *= -1;

            // Velocity is set, not added, so each step starts at stepAmount whatever the earlier
            // speed.
            transform.rigidbody.velocity = new Vector3(push, 0, 0);

            currentStep++;

        }
    }

    protected void SwitchDirection()
    {
        Vector3 parentScale = transform.localScale;
        parentScale.x *= -1;
        transform.localScale = parentScale;

        dirRight = !dirRight;
    }

    private void AddBar()
    {
        // barCount counts eaten items: with 6 bars, items 1 to 6 each show one more bar, and the
        // 7th resets the count, fires and pops the box.
        barCount++;

        if (barCount > bars.Length)
        {
            barCount = 0;
            StartCoroutine(FireAtBossEnum());
            PopOutBox();
        }
        else
        {
            GHTool.PlaySound(barAddSound, transform.position, 0.1f);
            bars[barCount - 1].SetActive(true);
        }

    }

    public static GameObject GetWeaponPrefab(GameObject iGO) {
        string name = iGO.name;
		
        string weaponName = string.Empty;
		
        // Cuts the name at the first '(' so an instance such as Rock(Clone) loads Weapons/Rock;
        // Resources.Load returns null when nothing is found.
        if (name.Contains("(")) {
            int end = name.IndexOf("(");
            weaponName = "Weapons/" + name.Substring(0, end);
        } else {
            weaponName = "Weapons/" + name;
        }
		
        print(weaponName);
        return Resources.Load(weaponName) as GameObject;
    }

    public override void WeaponAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
    {
        base.WeaponAction(iTouchedGO, iBeganPos, iEndedPos, iTouchType);
    }
	
    protected void OnCollisionStay(Collision iCollision)
    {
        // Only contacts on the collider named Shovel count, and only while no shovel, eating or
        // shooting action is running.
        if (iCollision.contacts.Length >= 1 && iCollision.contacts[0].thisCollider.name == "Shovel" &&
            !isShooting && !isFlipping && !isEating)
        {
            if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
            {
                FlipperUp(true);
                ApplyForceToBoss();
            }
            else if (iCollision.gameObject.GetComponent<WeaponScript>())
            {
                StartCoroutine(EatItemEnum(iCollision.gameObject.GetComponent<WeaponScript>()));
            }
        }
    }
}

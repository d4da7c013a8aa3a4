/*
 * Drives a pourable pot weapon. The player drags it by its handle, and it turns toward the boss.
 * While tilted past horizontal it emits liquid particles and periodically spawns a separate liquid
 * weapon at the spout. Start spawns steam and two liquid particle objects, and Update keeps them
 * at the spout until the pot is empty. Update calls SpillCoffee, which is rate-limited by
 * spillReady and the SpillTimer coroutine; SpillCoffee calls InitializeCoffeeLiquid, which counts
 * spawned liquid and removes the effects once coffeeAmount is reached. Physics constraints switch
 * between fully frozen while held and free to fall and spin about z once released.
 */
using System.Collections;
using UnityEngine;

public class TeapotWeaponScript : ShardMakerWeaponScript
{
    public GameObject spillingPrefab;
    public GameObject spillingFastPrefab;
    public GameObject steamPrefab;
    public GameObject coffeeLiquidWeapon;
    public float spillTime = 0.1f;
    /// <summary>
    /// Spill checks needed between liquid weapon spawns, since spillTimeCount must reach this
    /// value; with 3 and a spillTime of 0.1 a tilted pot spawns roughly one every 0.3 seconds.
    /// </summary>
    public int spillWeaponFactor = 3;
    public int coffeeAmount = 10;
    public GameObject emptyExplosionPS;
    public Transform cupTip;
    /// <summary>
    /// Compared with the squared speed of the rigidbody, so the default of 2 switches to the fast
    /// stream at about 1.41 units per second.
    /// </summary>
    public float fastSpillSpeed = 2f;

    protected int coffeeCount;
    /// <summary>
    /// Half the visible width of the orthographic camera, set in Start and used by AimCup.
    /// </summary>
    protected float screenWidth;
    protected GameObject coffeeSteam;
    protected GameObject coffeeLiquid;
    protected GameObject coffeeLiquidFast;
    protected ParticleSystem coffeeLiquidPS;
    protected ParticleSystem coffeeLiquidFastPS;
    protected bool spillReady = true;
    /// <summary>
    /// Spill checks since the last liquid weapon spawn; starting at 3 lets the first tilted check
    /// spawn at once with the default factor.
    /// </summary>
    protected int spillTimeCount = 3;
    private Vector3 cupPosition = Vector3.zero;

    public GameObject handle;

    /// <summary>
    /// holdTimer counts down to release the pot, and WeaponAction resets it to holdTime on each
    /// non-ending touch, so the pot falls about 0.3 seconds after touch updates stop even without
    /// an OnEnded event.
    /// </summary>
    private float holdTime = 0.3f;
    private float holdTimer = 0.3f;

    protected override void Start()
    {
        spillReady = true;
        spillTimeCount = 3;
        coffeeCount = 0;

        // orthographicSize is half the view height, so multiplying by aspect gives half the view
        // width.
        float halfHeight = PlayScene.instance.mainCamera.orthographicSize;
        screenWidth = halfHeight * PlayScene.instance.mainCamera.aspect;

        if (cupTip != null)
            cupPosition = cupTip.transform.position;
        else
            cupPosition = gameObject.transform.position;

        base.Start();
        if (steamPrefab != null)
        {
            // Update moves these effects to cupPosition every frame, and OnDestroy removes them
            // together with the pot.
            coffeeSteam = PlayScene.instance.InstantiateManagedGO(steamPrefab, cupPosition, Quaternion.identity);
        }

        if (spillingPrefab != null)
        {
            coffeeLiquid = PlayScene.instance.InstantiateManagedGO(spillingPrefab, cupPosition, Quaternion.identity);
        }

        if (coffeeLiquid != null)
        {
            coffeeLiquidPS = (ParticleSystem)coffeeLiquid.GetComponent("ParticleSystem");
        }

        if (coffeeLiquidPS != null)
        {
            // Emission starts off; SpillCoffee turns it on only while the pot is tilted.
            coffeeLiquidPS.enableEmission = false;
        }

        if (spillingFastPrefab != null)
        {
            coffeeLiquidFast = PlayScene.instance.InstantiateManagedGO(spillingFastPrefab, cupPosition, Quaternion.identity);
        }

        if (coffeeLiquidFast != null)
        {
            coffeeLiquidFastPS = (ParticleSystem)coffeeLiquidFast.GetComponent("ParticleSystem");
        }

        if (coffeeLiquidFastPS != null)
        {
            coffeeLiquidFastPS.enableEmission = false;
        }
    }

    protected override void Update()
    {
        // Spilling and effect tracking stop once coffeeCount reaches coffeeAmount.
        if (coffeeCount < coffeeAmount)
        {
            if (cupTip != null)
                cupPosition = cupTip.transform.position;
            else
                cupPosition = gameObject.transform.position;
            SpillCoffee();
            if (coffeeSteam != null)
            {
                coffeeSteam.transform.position = cupPosition;
            }

            if (coffeeLiquid != null)
            {
                coffeeLiquid.transform.position = cupPosition;
            }

            if (coffeeLiquidFast != null)
            {
                coffeeLiquidFast.transform.position = cupPosition;
            }
        }

        if (holdTimer >= 0f)
        {
            holdTimer -= Time.deltaTime;
            // Runs once per countdown, when holdTimer crosses below zero, and leaves it negative
            // until WeaponAction resets it; lifting the full freeze lets the pot fall and turn
            // about z.
            if (holdTimer < 0f)
            {
                rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            }
        }

        base.Update();
    }

    public override void WeaponAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
    {
        AimCup();
        if (iTouchType == TouchType.OnEnded)
        {
            rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        }
        else
        {
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            // Places the pot so its handle, rather than its pivot, sits under the touch, keeping
            // the current depth.
            gameObject.transform.position = new Vector3(iEndedPos.x, iEndedPos.y, theTransform.position.z) - handle.transform.localPosition;
            holdTimer = holdTime;
        }
    }

    protected virtual void AimCup()
    {
        Transform bossTransform = PlayScene.instance.GetBossBodyTransform();
        Vector3 directionToTarget = Vector3.zero;
        if (bossTransform != null)
        {
            directionToTarget = (bossTransform.position - (cupTip != null ? cupTip.position : theTransform.position)).normalized;
            // directionToTarget is normalized, so its x lies between -1 and 1; while x is within a
            // quarter of screenWidth either side, the pot tilts toward the boss.
            if (directionToTarget.x <= screenWidth/4.0f && directionToTarget.x >= -screenWidth/4.0f)
            {
                // An x of 0 gives 180 degrees, fully upside down; with a screenWidth of 4, an x of
                // 0.5 gives 0.5 / 4 * 4 * 180 + 180 = 270.
                float angle = (directionToTarget.x / screenWidth * 4 * 180 + 180);
                Quaternion rotation = Quaternion.Euler(0, 0, angle);
                // Moves a fraction of 10 times the frame time toward the target on each call
                // instead of snapping.
                theTransform.rotation = Quaternion.Slerp(theTransform.rotation, rotation, 10f * Time.deltaTime);
            }
            else
            {
                // A Slerp factor of 1 returns the target, so outside the range the pot snaps
                // upright at once.
                theTransform.rotation = Quaternion.Slerp(theTransform.rotation, Quaternion.Euler(0, 0, 0), 1.0f);
            }
        }
    }

    protected virtual void SpillCoffee()
    {
        if (spillReady)
        {
            // Euler z is reported from 0 to 360, so 90 to 270 covers every tilt with the spout
            // below horizontal.
            float teapotTilt = gameObject.transform.rotation.eulerAngles.z;
            // Caps spillTimeCount at spillWeaponFactor plus one; it advances on upright checks
            // too, so a pot held upright is ready to spawn as soon as it tips.
            if (spillTimeCount <= spillWeaponFactor)
            {
                spillTimeCount++;
            }
            if (teapotTilt >= 90 && teapotTilt <= 270 && spillingPrefab != null)
            {
                if (coffeeLiquidFastPS != null)
                {
                    // Neither branch turns the other stream off, so both streams can emit until
                    // the upright branch clears them.
                    if (theTransform.rigidbody.velocity.sqrMagnitude >= fastSpillSpeed)
                    {
                        coffeeLiquidFastPS.enableEmission = true;
                    }
                    else
                    {
                        if (coffeeLiquidPS != null)
                        {
                            coffeeLiquidPS.enableEmission = true;
                        }
                    }
                }
                else
                {
                    if (coffeeLiquidPS != null)
                    {
                        coffeeLiquidPS.enableEmission = true;
                    }
                }
                // spillReady stays false until SpillTimer re-arms it spillTime seconds later,
                // which limits checks to about one per spillTime at any frame rate.
                spillReady = false;
                InitializeCoffeeLiquid(cupPosition);
            }
            else
            {
                if (coffeeLiquidPS != null)
                {
                    coffeeLiquidPS.enableEmission = false;
                }
                if (coffeeLiquidFastPS != null)
                {
                    coffeeLiquidFastPS.enableEmission = false;
                }
                spillReady = false;
            }
            StartCoroutine("SpillTimer");
        }
    }

    public virtual void InitializeCoffeeLiquid(Vector3 cupPosition)
    {
        // Trace with a factor of 3: after a spawn the count is 0, the next three checks raise it
        // to 1, 2 and 3, and a tilted third check spawns again.
        if (coffeeLiquidWeapon != null && spillTimeCount >= spillWeaponFactor)
        {	
			GameObject aLiquidGO = WeaponManagerHandler.InstantiateWeapon(coffeeLiquidWeapon, false) ;	
			if( aLiquidGO )
			{
				aLiquidGO.transform.position = cupPosition ;
			}
            spillTimeCount = 0;
            coffeeCount++;
            // On the last portion the empty explosion replaces the death effect and the effects
            // are removed; Update's coffeeAmount check then stops further spills.
            if (coffeeCount >= coffeeAmount)
            {
                destroyPSPrefab = emptyExplosionPS;
                if (coffeeSteam != null)
                {
                    Destroy(coffeeSteam);
                }

                if (coffeeLiquid != null)
                {
                    Destroy(coffeeLiquid);
                }

                if (coffeeLiquidFast != null)
                {
                    Destroy(coffeeLiquidFast);
                }
            }
        }
    }

    protected virtual IEnumerator SpillTimer()
    {
        yield return new WaitForSeconds(spillTime);
        spillReady = true;
    }

    protected override void DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition)
    {
        Vector3 instPos = iPosition ;	
		// A z of -0.7 places the particles in front of the boss.
		if( explosionPSInFrontOfBoss )
        {
			instPos.z = -0.7f ;	
        }	
		
        if (iExplosionPrefab != null)
        {
            Instantiate(iExplosionPrefab, instPos, Quaternion.identity);
        }

        GHTool.PlaySound(explosionSounds, iPosition);

        // Gated on the explosionForce field; pushes every rigidbody overlapping a sphere of
        // iRadius around iPosition.
        if (explosionForce > 1)
        {
            Collider[] hitColliders = Physics.OverlapSphere(iPosition, iRadius);
            foreach (Collider hit in hitColliders)
            {
                if (hit == null)
                    continue;
                if (hit.rigidbody != null)
                {
                    hit.rigidbody.AddExplosionForce(iForce, iPosition, iRadius, iUpwardMult);
                }
            }
        }

        // Shards are scattered only when GameModel.IsRatedR returns true.
        if (GameModel.IsRatedR())
        {
            foreach (GameObject aShardGO in allShards)
            {
                if (aShardGO == null)
                    continue;

                ShardsWeaponScript shardWeapon = aShardGO.GetComponent<ShardsWeaponScript>();
                shardWeapon.addToShardCount();
                shardWeapon.weaponID = weaponID;	
                aShardGO.SetActive(true);
                Vector3 aPos = iPosition;

                float scatterRange = 0.6f;
                // Each shard lands up to 0.3 either side in x and up to 0.6 above in y at z -0.54,
                // then gets a random explosion force of 50 to 100 within radius 2.5.
                aPos.x += (UnityEngine.Random.value - 0.5f) * scatterRange;
                aPos.y += UnityEngine.Random.value * scatterRange;
                aPos.z = -0.54f;

                aShardGO.transform.position = aPos;
                aShardGO.rigidbody.AddExplosionForce(100 * (UnityEngine.Random.value * 0.5f + 0.5f), iPosition, 2.5f);
            }
        }
    }

    protected override void OnDestroy()
    {
        // InitializeCoffeeLiquid may have removed these already; otherwise they are destroyed here
        // together with the pot.
        if (coffeeSteam != null)
        {
            Destroy(coffeeSteam);
        }

        if (coffeeLiquid != null)
        {
            Destroy(coffeeLiquid);
        }

        if (coffeeLiquidFast != null)
        {
            Destroy(coffeeLiquidFast);
        }
        base.OnDestroy();
    }       
}

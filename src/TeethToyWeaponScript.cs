/*
 * Makes a toy hop at intervals, either toward the side it faces or straight at the boss on the
 * Spaceship stage, while turning and mirroring itself to look at the boss head. A boss hit deals
 * damage, plays a sound and an explosion, and starts a cooldown coroutine that blocks further hits
 * until it ends. Each hit also restarts the hop timer. DestroyWeapon kicks the toy sideways, lets
 * it pass through colliders and removes it 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;

public class TeethToyWeaponScript : WeaponScript
{
    protected double timestamp;

    public float jumpTime = 1f;
    protected bool isGrounded = true;
    protected bool facingRight;

    public int jumpFource = 500;
    public int jumpForwardForce = 500;
    public int jumpMultitude = 5;
    public int jumpShock = 1;
    public GameObject JumpPoint;
    protected double Jumptimestamp;
    /// <summary>
    /// A value of -1 hops without limit, a positive value counts hops down, and 0 stops hopping.
    /// </summary>
    public int jumpCount = -1;

    public GameObject body;
    public GameObject AttachRemainFish;
    public bool keepLooking = true;
    protected double updateTime = 0.02;

    /// <summary>
    /// Indexed by weaponLevelInInt, so it needs an entry for each level in use; a value of 0 or
    /// less falls back to a 1 second cooldown.
    /// </summary>
    public float[] hitCoolDownTimeByLevel = new float[2];

    protected BossScript boss = null;
    private bool hasCollidedBoss = false;

    protected override void Awake()
    {
        base.Awake();
        Jumptimestamp = UnityEngine.Time.time;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        if (jumpCount > 0 || jumpCount == -1)
        {
            // Hops every jumpTime seconds; a positive jumpCount counts the hops down.
            if (UnityEngine.Time.time - Jumptimestamp > jumpTime)
            {
                Jumptimestamp = UnityEngine.Time.time;
                if (boss == null)
                {
                    boss = PlayScene.instance.GetCurrentBoss();
                }
                // On about one hop in five a live boss reacts, but only while the toy is more than
                // 1.5 units from its body.
                if (boss != null && UnityEngine.Random.value > 0.8f && !boss.IsBossDead() && Vector3.Distance(transform.position, boss.bodyTransform.position) > 1.5f)
                {
                    boss.SetBossExpressionWithSound(BossExpression.Surprised, BossSound.Ah);
                }
                if (boss != null && PlayScene.instance.GetCurrentStageID() == StageID.Spaceship)
                {
                    // VelocityChange adds the raw offset to the boss body, so the farther away the
                    // toy is, the faster it hops.
                    GetComponent<Rigidbody>().AddForce(boss.body.transform.position - theTransform.position, ForceMode.VelocityChange);
                }
                else if (facingRight)
                {
                    gameObject.GetComponent<Rigidbody>().AddForce(jumpForwardForce, 0, 0);
                    gameObject.GetComponent<Rigidbody>().AddForce(0, jumpFource, 0);
                }
                else
                {
                    gameObject.GetComponent<Rigidbody>().AddForce(-jumpForwardForce, 0, 0);
                    gameObject.GetComponent<Rigidbody>().AddForce(0, jumpFource, 0);
                }
                if (jumpCount > 0)
                {
                    jumpCount--;
                }
            }
        }

        if (keepLooking)
        {
            if (UnityEngine.Time.time - timestamp > updateTime)
            {
                timestamp = UnityEngine.Time.time;
                if (PlayScene.instance.GetCurrentBoss())
                {
                    Vector3 target_pos = (PlayScene.instance.GetCurrentBoss().head).transform.position;
                    Vector3 relative_Pos = target_pos - transform.position;
                    // Negating the x scale mirrors the toy; facingRight records the side, so the
                    // flip happens once per change and the hop direction follows it.
                    if (target_pos.x > transform.position.x && !facingRight)
                    {
                        Vector3 scale = transform.localScale;
                        scale.x *= -1;
                        transform.localScale = scale;
                        facingRight = true;
                    }
                    else if (target_pos.x < transform.position.x && facingRight)
                    {
                        Vector3 scale = transform.localScale;
                        scale.x *= -1;
                        transform.localScale = scale;
                        facingRight = false;
                    }
                    Quaternion newRotation = Quaternion.LookRotation(relative_Pos, new Vector3(0, 0, -1));
                    // Keeping only the z and w parts leaves a turn about the z axis.
                    newRotation.x = 0f;
                    newRotation.y = 0f;
                    transform.rotation = newRotation;
                }
            }
        }
    }

	protected override void OnCollisionEnter(Collision collision)
	{
		if ( collision.gameObject.tag == GHConst.TAG_BODY_PART && !hasCollidedBoss ) 
		{
            // Restarting the hop timer makes the next hop wait a full jumpTime after the hit.
            Jumptimestamp = UnityEngine.Time.time;
            hasCollidedBoss = true;
            // Stopping first keeps only one cooldown running.
            StopCoroutine("RunHitCoolDownTimer");
            StartCoroutine("RunHitCoolDownTimer") ;
			SendBossDamage(collision);			
			GHTool.PlaySound(collideBossSounds, transform.position);	
			if ( explosionPSOnBossPrefab != null )
			{
                // The explosion sits midway between the toy and the hit part, at z -0.7, in front
                // of the boss; the prefab array is indexed by weapon level.
                Vector3 explosionPos = (transform.position + collision.transform.position) / 2.0f;
                explosionPos.z = -0.7f ;
                DoExplosion(explosionPSOnBossPrefab[weaponLevelInInt], explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, explosionPos);
			}
			float triggerRand = 1.0f ;
			float increasingRate = 0.3f ;
			if ( collision.gameObject.name == "head" )
			{
				if ( Random.Range(0, 100) < 3)
				{
				}
			}
			else
			{
				triggerRand = 0.5f ;
				increasingRate = 0.2f ;
			}
		}
		if(collision.gameObject.tag == "Bottom Wall"){
			print ("i'm on the ground!!!" );
		}
	}

	public override void DestroyWeapon()
	{
		StartCoroutine( SelfDestruct() ) ;	
	}
	
	private IEnumerator SelfDestruct()
	{
		// Even odds of a kick to the right or left, always with the same upward part.
		if ( Random.Range(0,100) < 50 )
		{
        	GetComponent<Rigidbody>().AddForce(900f, 660f, 0.0f) ;
		}
		else
		{
			GetComponent<Rigidbody>().AddForce(-900f, 660f, 0.0f) ;
		}
		
		// As a trigger the toy no longer collides, so it falls through the scene before it is
		// destroyed.
		GetComponent<Collider>().isTrigger = true ;
		yield return new UnityEngine.WaitForSeconds(1.5f);
		
		Destroy(gameObject);
	}		
	
	protected IEnumerator RunHitCoolDownTimer()
	{
		if ( hitCoolDownTimeByLevel[weaponLevelInInt] > 0 )
		{
			yield return new WaitForSeconds(hitCoolDownTimeByLevel[weaponLevelInInt]);
		}
		else
		{
			yield return new WaitForSeconds(1.0f);
		}		
		hasCollidedBoss = false;
	}
}

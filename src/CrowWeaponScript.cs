/*
 * Drives a crow that patrols sideways at a fixed height, swoops through the boss's head and flies
 * back, repeating until it has landed enough hits. Start picks a random direction, leg length and
 * height, records the origin and launches Fly. Fly ends by starting Attack, and Attack ends by
 * calling Start again, so the three run as an endless loop. FlipImage is shared by all three and
 * keeps lookRight in step with the mirrored sprite. OnTriggerEnter counts hits behind a one-second
 * cooldown and destroys the crow once attackTotal is reached.
 */
using System.Collections;
using UnityEngine;

public class CrowWeaponScript : WeaponScript
{
    public GameObject birdImage;
    public AudioClip flySound;
    public float flySoundTime;
    public AudioClip attackSound;

    public float flyMinDistance = 2;
    public float flyMaxDistance = 3;
    public float flySpeed = 2;
    public float unitTimeToOrigin = 0.1f;

    public float minTime = 2;
    public float maxTime = 4;

    public int swoopSteps = 50;
    public float swoopTime = 1f;
    public int attackTotal = 5;

    private int attackCount;

    /// <summary>
    /// Base height for the patrol; Start adds up to 0.1 either way, so the crow flies between 0.7
    /// and 0.9.
    /// </summary>
    private float YPosition = 0.8f;
    private bool lookRight;
    private float flyDistance;

    private bool flapSound = true;

    private bool canHit = true;

    private Transform bossHead;

    /// <summary>
    /// Patrol start point recorded in Start; Attack flies the crow back here before the cycle
    /// repeats.
    /// </summary>
    private Vector3 origin;
    private float startTime;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        lookRight = Random.value > 0.5f;

        flyDistance = Random.Range(flyMinDistance, flyMaxDistance);

        Vector3 position = gameObject.transform.position;
        position.y = YPosition + Random.Range(-0.1f, 0.1f);
        gameObject.transform.position = position;

        origin = transform.position;

        // Sets a plain 90 degree z turn, the same rotation Attack restores after the swoop.
        Quaternion targetRotation = Quaternion.identity;
        Vector3 eulerAngles = targetRotation.eulerAngles;
        eulerAngles.z = 90;
        targetRotation.eulerAngles = eulerAngles;
        transform.rotation = targetRotation;

        StartCoroutine("Fly");
        flapSound = true;
        StopCoroutine("FlapSound");
        StartCoroutine("FlapSound");
    }

    IEnumerator Fly()
    {
        FlipImage(lookRight);

        // The loop adds flySpeed per leg, so it runs until the legs' total time reaches flyTime;
        // e.g. flyTime 3 with flySpeed 2 gives two full legs after the opening half leg.
        float flyTime = Random.Range(minTime, maxTime);
        float currentTime = 0;

        // The opening half leg starts from the origin, so the following full legs swing evenly to
        // either side of it.
        if (lookRight)
        {
            GHTool.MoveBy(gameObject, Vector3.right * flyDistance / 2, flySpeed / 2);
        }
        else
        {
            GHTool.MoveBy(gameObject, Vector3.left * flyDistance / 2, flySpeed / 2);
        }

        yield return new WaitForSeconds(flySpeed / 2);

        while (currentTime < flyTime)
        {
            currentTime += flySpeed;

            // FlipImage also inverts lookRight, so each full leg runs opposite to the one before.
            FlipImage(!lookRight);

            if (lookRight)
            {
                GHTool.MoveBy(gameObject, Vector3.right * flyDistance, flySpeed);
            }
            else
            {
                GHTool.MoveBy(gameObject, Vector3.left * flyDistance, flySpeed);
            }

            yield return new WaitForSeconds(flySpeed);
        }

        FlipImage(false);

        // Freezes the flapping animation and shows a fixed frame for the swoop; Attack turns
        // animating back on afterwards.
        GetComponentInChildren<GHSpriteAnimationScript>().isAnimating = false;
        GHTool.ChangeSprite(GetComponentInChildren<tk2dSprite>(), "Crow3");

        StartCoroutine(Attack());
    }

    public IEnumerator FlapSound()
    {
        yield return new WaitForSeconds(flySoundTime);
    }

    public IEnumerator Attack()
    {
        if (bossHead == null)
        {
            bossHead = PlayScene.instance.GetBoss().headTransform;
        }
        Vector3 birdOrigin = transform.position;
        Vector3 headPos = bossHead.position;

        Vector3 birdFinal = birdOrigin;

        // Target x is the bird's x mirrored across the head, e.g. bird at 5 and head at 2 gives
        // -1, so the head sits at the middle of the swoop.
        if (birdOrigin.x > headPos.x)
        {
            birdFinal.x = headPos.x - (birdOrigin.x - headPos.x);
        }
        else
        {
            birdFinal.x = headPos.x + (headPos.x - birdOrigin.x);
        }

        flapSound = false;

        GHTool.PlaySound(attackSound);

        for (int step = 0; step < swoopSteps; step++)
        {
            Vector3 position = transform.position;

            float xDistance = Mathf.Abs(birdOrigin.x - birdFinal.x);
            if (birdOrigin.x > headPos.x)
            {
                position.x -= xDistance / swoopSteps;
            }
            else
            {
                position.x += xDistance / swoopSteps;
            }

            // The sine of 0 to 180 degrees across the steps makes y move from the start height to
            // the head's height at the midpoint and back; with 50 steps, step 25 gives sin 90 = 1,
            // so y equals the head's y.
            position.y = birdOrigin.y - (birdOrigin.y - headPos.y) * Mathf.Sin(Mathf.Deg2Rad * (180f / swoopSteps * step));

            transform.position = position;

            // Rotation is left alone within two steps of the midpoint, steps 23 to 27 for 50
            // steps, where the bird is nearly at the head and headPos minus position is close to
            // zero.
            if (step < (swoopSteps / 2) - 2 || step > (swoopSteps / 2) + 2)
            {
                Vector3 rotationPos = headPos - transform.position;

                // Past the midpoint the vector is reversed so the bird points along its path, away
                // from the head, instead of turning back toward it.
                if (step > swoopSteps / 2)
                {
                    rotationPos *= -1;
                }

                Quaternion targetRotation = Quaternion.LookRotation(rotationPos, new Vector3(0.0f, 0.0f, -1.0f));
                // Zeroing x and y keeps only the z and w parts of the look rotation.
                targetRotation.x = 0;
                targetRotation.y = 0;

                transform.rotation = targetRotation;
            }

            // Each step waits swoopTime / swoopSteps, e.g. 1 s / 50 = 0.02 s, so the whole swoop
            // lasts about swoopTime.
            yield return new WaitForSeconds(swoopTime / swoopSteps);
        }

        GetComponentInChildren<GHSpriteAnimationScript>().isAnimating = true;

        Quaternion newRot = Quaternion.identity;
        Vector3 newEuler = newRot.eulerAngles;
        newEuler.z = 90;
        newRot.eulerAngles = newEuler;
        transform.rotation = newRot;

        Vector3 distanceToOrigin = origin - transform.position;
        FlipImage(distanceToOrigin.x > 0);
        // Duration scales with the x distance either way, e.g. 2 units back take 0.2 s.
        GHTool.MoveBy(gameObject, distanceToOrigin, unitTimeToOrigin * Mathf.Abs(distanceToOrigin.x));

        yield return new WaitForSeconds(unitTimeToOrigin * Mathf.Abs(distanceToOrigin.x));

        // Restarts the cycle: base.Start runs again and a new direction, distance and height are
        // drawn.
        Start();
    }

    public void FlipImage(bool iRight)
    {
        // A negative x scale means facing right; the sign is flipped only when it disagrees with
        // iRight, then tweened over 0.25 s.
        Vector3 newScale = birdImage.transform.localScale;

        if (iRight)
        {
            if (newScale.x > 0)
            {
                newScale.x *= -1f;
            }
        }
        else
        {
            if (newScale.x < 0)
            {
                newScale.x *= -1f;
            }
        }

        GHTool.ScaleTo(birdImage, newScale, .25f);

        lookRight = iRight;
    }

    public void OnTriggerEnter(Collider iCollider)
    {
        // canHit gives a one-second cooldown, so a single pass through the head counts at most
        // once per second.
        if (iCollider.tag == GHConst.TAG_BODY_PART && canHit)
        {
            canHit = false;
            StartCoroutine(CanHitSoon());

            SendBossDamage(iCollider);

            AddForceAndTorque(explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, transform.position);

            attackCount++;

            // After attackTotal counted hits, e.g. 5, the crow is removed with an optional
            // particle effect and the first collision sound.
            if (attackCount >= attackTotal)
            {
                if (destroyPSPrefab != null)
                {
                    Instantiate(destroyPSPrefab, transform.position, Quaternion.identity);
                }

                if (collideBossSounds[0] != null)
                {
                    GHTool.PlaySound(collideBossSounds[0]);
                }

                Destroy(gameObject);
            }
        }
    }

    public IEnumerator CanHitSoon()
    {
        yield return new WaitForSeconds(1);
        canHit = true;
    }
}

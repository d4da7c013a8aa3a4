/*
 * Adds a decaying side-to-side shake to the boss after a fast crowbar hit. OnCollisionEnter arms
 * the shake by setting vibrateNum, and Update spends it one push at a time, alternating direction.
 */
using UnityEngine;

public class CrowbarMeleeWeaponScript : SwordActionMeleeWeaponScript
{
    public float[] vibrateForce = new float[] { 2000, 2000 };

    protected float minVelocityToVibrate = 50;
    protected float timesToVibrate = 10;
    protected float timeBetweenVibration = 0.02f;
    protected float vibrateDelay;
    protected int turn = 1;
    protected float vibrateNum;

    private BossScript boss;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Counts down the gap between pushes; no push happens until this reaches zero.
        if (vibrateDelay > 0)
        {
            vibrateDelay -= Time.deltaTime;
        }

        if (boss == null)
        {
            return;
        }

        if (vibrateNum > 0 && vibrateDelay <= 0)
        {
            // Push strength shrinks with the remaining count: with 2000 and 10 times, pushes are
            // 2000, -1800, 1600 and so on down to 200, one every 0.02 s.
            boss.head.rigidbody.AddRelativeForce(vibrateForce[weaponLevelInInt] * (vibrateNum / timesToVibrate) * turn, 0, 0);
            boss.body.rigidbody.AddRelativeForce(vibrateForce[weaponLevelInInt] * (vibrateNum / timesToVibrate) * turn, 0, 0);
            vibrateNum--;
            vibrateDelay = timeBetweenVibration;
            turn = turn * (-1);
        }
    }

    protected override void OnCollisionEnter(Collision iCollision)
    {
        base.OnCollisionEnter(iCollision);

        boss = PlayScene.instance.GetBoss();

        // Squared speed is compared with minVelocityToVibrate directly, so 50 means a speed of
        // about 7.07.
        float velocitySquared = (gameObject.rigidbody.velocity.sqrMagnitude);
        
        if (velocitySquared >= minVelocityToVibrate && boss != null && iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            vibrateNum = timesToVibrate;

            // Roughly a 30% chance per qualifying hit.
            if (Random.value > 0.7f) {
                PlayScene.instance.GetBoss().PlayHypnotisedAction(1);
            }
        }
    }

    protected override void OnDragBegin()
    {
        IsBeingDragged = true;
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
        GHTool.RotateTo(gameObject, new Vector3(0, 0, 90), 0.5f);
    }
}

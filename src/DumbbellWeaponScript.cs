/*
 * Damages the boss when a thrown dumbbell strikes it hard enough. It also plays impact sounds.
 * Speeds are compared squared: damage needs 10/3 ≈ 3.33 (about 1.83 units/s), and the boss sound
 * needs 10 (about 3.16).
 */
using UnityEngine;

public class DumbbellWeaponScript : WeaponScript
{
	BossScript boss;

	public float velocityToExplode = 10.0f;

	protected override void Start()
	{
		base.Start();
		boss = PlayScene.instance.GetBoss();
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		if (boss == null)
			boss = PlayScene.instance.GetBoss();
		
		float sqrSpeed = collision.relativeVelocity.sqrMagnitude;
		if(collision.gameObject.tag == GHConst.TAG_BODY_PART && sqrSpeed >= velocityToExplode /  3)
		{
			SendBossDamage(collision, true);
			// A coin flip decides whether the boss plays its ouch action.
			if (Random.value > 0.5f)
				boss.PlayOuchAction();
		}

		if (sqrSpeed >= velocityToExplode)
			GHTool.PlaySound(collideBossSounds, transform.position, soundVolume / 5);

		if(collision.gameObject.tag == GHConst.TAG_WALL)
			GHTool.PlaySound(collideWallSounds, transform.position, soundVolume);
	}
}

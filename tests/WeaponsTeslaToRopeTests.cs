/*
 * Tests that start a stage through TestGame, pick a weapon by command, drive it with host commands
 * ("tap", "swipe", "wait", "level", "send", "stage") or raw finger phases and single frames, and
 * check boss HP, coins, expression, spawned objects and playing sounds. Every test builds its own
 * host first, then changes prefab fields, manager fields or GameModel settings before acting, so
 * the change reaches the clones made afterwards. Helpers start a seeded host, make a test sound,
 * find sources playing it and count live objects by predicate.
 */
using System;
using UnityEngine;
using Xunit;
using static TestGame;

// The Tesla weapons, the claws, the WeaponScript base rules, wounds, the white light and
// the rope, through the host's scene and commands.
public class WeaponsTeslaToRopeTests
{
	/// <summary>
	/// Read from GameScene on each use, so it follows the boss of whatever stage is current,
	/// including after a "stage" command.
	/// </summary>
	static BossScript Boss { get { return GameScene.boss; } }

	static GameHost Host(string iWeapon, StageID iStage = StageID.Arcade)
	{
		GameHost host = TestGame.Start(iStage);
		// Seeding before the weapon is chosen makes the later random picks, such as the BB's
		// laugh, repeat from run to run.
		UnityEngine.Random.seed = 7;
		// With null no weapon command runs and the stage stays as it started.
		if (iWeapon != null)
			host.Execute("weapon " + iWeapon);
		return host;
	}

	// A sound a second long, so that its one-shot player is still there to be seen.
	static AudioClip Clip(string iName)
	{
		// 44100 samples of one channel at 44100 Hz last exactly one second.
		return AudioClip.Create(iName, 44100, 1, 44100, false, false);
	}

	static bool Sounding(AudioClip iClip)
	{
		// Matches by reference, so only a clip that the test itself installed is found.
		return Array.Exists(All<AudioSource>(), s => s.clip == iClip);
	}

	static int Count<T>(Predicate<T> iWhich) where T : UnityEngine.Object
	{
		return Array.FindAll(All<T>(), iWhich).Length;
	}

	[Fact]
	public void TeslaBallElectrifiesOnABodyPartThenHurtsAndGoesAsABullet()
	{
		GameHost host = Host("TeslaBall");
		// The chained assignment puts the new clip in the boss's Electrified slot and keeps it for
		// the later checks.
		AudioClip zap = Boss.bossSounds[(int)BossSound.Electrified] = Clip("zap");
		// Swiped straight up on the right, away from the boss: no zap and no damage.
		host.Execute("swipe 1 0 1 1");
		host.Execute("wait 0.5");
		Assert.False(Sounding(zap));
		Assert.Equal(100f, Boss.currentHP);
		host.Execute("swipe -1.5 0 0.2 -1");
		host.Execute("wait 0.3");
		Assert.True(Sounding(zap));
		Assert.Equal(90f, Boss.currentHP);
		// One hit gives 10 damage and 2 coins; the coin check is absolute, counting up from zero.
		Assert.Equal(2f, GameModel.instance.coins);
		Assert.Equal(0, Count<TeslaBallWeaponScript>(b => true));
	}

	[Fact]
	public void TeslaBoltLightningAimsAtTheHeadAndShocksWhileHeld()
	{
		Host("TeslaBolt");
		TeslaBoltWeaponManagerScript bolt = (TeslaBoltWeaponManagerScript)PlayScene.instance.currentWeaponManager;
		// Touches right, above, below-right, left and up-left of the boss; from each the lightning
		// must point within 2 degrees of the head.
		foreach (Vector3 p in new Vector3[] { new Vector3(1.5f, 0.6f, 0f), new Vector3(0.2f, 1.2f, 0f), new Vector3(1.2f, -0.6f, 0f), new Vector3(-1.5f, -0.2f, 0f), new Vector3(-1.5f, 0.6f, 0f) })
		{
			// Began then Stationary holds the touch; Ended plus one frame must bring back the
			// normal face.
			GameHost.Finger(p, TouchPhase.Began);
			GameHost.Finger(p, TouchPhase.Stationary);
			Vector3 muzzle = bolt.muzzleTransform.position, head = Boss.head.transform.position;
			Assert.InRange(Vector3.Angle(bolt.lightningCollider.transform.position - muzzle, head - muzzle), 0f, 2f);
			Assert.Equal(BossExpression.Electrified, Boss.currentExpression);
			GameHost.Finger(p, TouchPhase.Ended);
			EngineHost.Frame();
			Assert.Equal(BossExpression.Normal, Boss.currentExpression);
		}
	}

	[Fact]
	public void TeslaGunChargeBlinksOffWhenReadyAndSoundsOnlyWhileHeld()
	{
		GameHost host = Host("TeslaGun");
		TeslaGunWeaponManager gun = (TeslaGunWeaponManager)PlayScene.instance.currentWeaponManager;
		gun.chargeSound = Clip("charge");
		host.Execute("tap 1.5 0.5");
		// Just after the tap the charge effect is off, and 0.35 s later it is back.
		Assert.False(gun.chargePS.activeSelf);
		host.Execute("wait 0.35");
		Assert.True(gun.chargePS.activeSelf);
		Assert.False(Sounding(gun.chargeSound));
		// Still cooling down: no blink.
		host.Execute("tap 1.5 0.5");
		Assert.True(gun.chargePS.activeSelf);
		host.Execute("wait 0.3");
		Vector3 p = new Vector3(1.5f, 0.5f, 0f);
		// After the cooldown a fresh touch hides the effect again.
		GameHost.Finger(p, TouchPhase.Began);
		Assert.False(gun.chargePS.activeSelf);
		// Eighteen held frames are enough for the charge sound to play and the boss to be hurt.
		for (int i = 0; i < 18; i++)
			GameHost.Finger(p, TouchPhase.Stationary);
		Assert.True(Sounding(gun.chargeSound));
		Assert.True(Boss.currentHP < 100f);
	}

	[Fact]
	public void WolverineClawsSlashAndHitABodyPartOnceAfterAQuarterSecond()
	{
		GameHost host = Host("WolverineClaws");
		host.Execute("tap 1.5 1.5");
		// The first tap hits nothing; the second lands on the head.
		host.Execute("tap -0.2 -0.9");
		host.Execute("wait 0.2");
		// Both slashes show at 0.2 s but the damage comes only by 0.3 s, and the second second
		// adds none.
		Assert.Equal(2, Count<GameObject>(g => g.name == "ClawCutPS(Clone)"));
		Assert.Equal(100f, Boss.currentHP);
		host.Execute("wait 0.1");
		Assert.Equal(90f, Boss.currentHP);
		host.Execute("wait 1");
		Assert.Equal(90f, Boss.currentHP);
		Assert.Equal(2f, GameModel.instance.coins);
	}

	// The joined boss's mean lift in the frame a shot hits it.
	static float LiftOnHit(GameHost iHost)
	{
		float hp = Boss.currentHP;
		iHost.Execute("tap -1.5 0");
		// Waits at most 25 frames for the HP to change; the lift is read in that frame, or after
		// the 25th if nothing hit.
		for (int i = 0; i < 25 && Boss.currentHP == hp; i++)
			EngineHost.Frame();
		float lift = BossVelocity().y;
		// The pause lets the boss settle before the next shot.
		iHost.Execute("wait 0.5");
		return lift;
	}

	// Shoots one BB by a tap and waits for it to land.
	static void Shoot(GameHost iHost)
	{
		iHost.Execute("tap -1.5 0");
		iHost.Execute("wait 0.5");
	}

	[Fact]
	public void WeaponHitsOnceForItsLevelWithTheCriticalOfItsAlternateImage()
	{
		GameHost host = Host("BB");
		WeaponScript bb = Prefab<WeaponScript>(WeaponID.BB);
		bb.alternateImageNames = new string[] { "BBGold" };
		bb.alternateImagePercentage = new float[] { 1f };
		bb.alternateImageCriticalMultiplier = new float[] { 3f };
		bb.GetComponent<tk2dSprite>().SetSprite("BBGold");
		bb.GetComponent<tk2dSprite>().SetSprite("BB");
		// Level one never takes the alternate image; the BB passes through several parts but hurts once.
		Shoot(host);
		Assert.Equal(90f, Boss.currentHP);
		Assert.Equal(2f, GameModel.instance.coins);
		Assert.Equal(1, Count<WeaponScript>(w => w.name == "BB(Clone)"));
		host.Execute("level 2");
		Shoot(host);
		// Level 2 with the certain alternate image: 15 damage times the critical 3 is 45, so 90
		// drops to 45, and coins rise from 2 to 5.
		Assert.Equal(90f - 15f * 3f, Boss.currentHP);
		Assert.Equal(5f, GameModel.instance.coins);
		// The alternate image name is appended to the clone's name.
		Assert.Equal(1, Count<WeaponScript>(w => w.name == "BB(Clone)_BBGold"));
	}

	[Fact]
	public void HitsKnockOffByDamageAndABBSometimesMakesTheBossLaugh()
	{
		GameHost host = Host("BB");
		// High HP keeps twelve hits from killing the boss.
		Boss.currentHP = 10000f;
		BossExpression[] seen = new BossExpression[12];
		for (int i = 0; i < seen.Length; i++)
		{
			Assert.True(LiftOnHit(host) < 0.3f);
			seen[i] = Boss.currentExpression;
		}
		Assert.Equal(10000f - 10f * seen.Length, Boss.currentHP);
		Assert.Contains(BossExpression.Laugh, seen);
		Assert.Contains(BossExpression.Hurt, seen);
		// With 200 damage the same shot lifts the boss past 0.3, where 10 damage stayed under it.
		Prefab<WeaponScript>(WeaponID.BB).damage = new float[] { 200f, 200f };
		Assert.True(LiftOnHit(host) > 0.3f);
	}

	[Fact]
	public void BloodAndGoreWoundsAreLeftOutInReviewAndBelowTheBloodLevel()
	{
		// Mode 0 is plain play, mode 1 is in review, mode 2 needs level 2 for blood while the
		// weapon is level 1; only mode 0 leaves the wound and splat, the others leave dust
		// instead.
		for (int mode = 0; mode < 3; mode++)
		{
			GameHost host = Host("BB");
			GameModel.instance.serverVars.isInReview = mode == 1;
			GameModel.instance.levelToHaveBlood = mode == 2 ? 2 : 1;
			WeaponScript bb = Prefab<WeaponScript>(WeaponID.BB);
			bb.woundID = WoundID.Bruise;
			// Renaming the prefabs makes their clones countable by name.
			bb.explosionPSOnBossPrefab[0].name = "BloodSplat";
			bb.explosionPSOnWallPrefab[0].name = "Dust";
			Shoot(host);
			Assert.Equal(90f, Boss.currentHP);
			Assert.Equal(mode == 0, Count<WoundScript>(w => true) == 1);
			Assert.Equal(mode == 0, Count<GameObject>(g => g.name == "BloodSplat(Clone)") == 1);
			Assert.Equal(mode != 0, Count<GameObject>(g => g.name == "Dust(Clone)") == 1);
		}
	}

	[Fact]
	public void RemainsStickToThePartHitAndTheBlastPushesAndDetonates()
	{
		GameHost host = Host("BB");
		GameObject remain = new GameObject("Remain");
		remain.SetActive(false);
		WeaponScript bb = Prefab<WeaponScript>(WeaponID.BB);
		bb.remainPrefabs = new GameObject[] { remain };
		bb.explosionForce = 300f;
		bb.canDetonateOtherObject = true;
		GameObject mine = new GameObject("Mine");
		// The trigger mine sits near the body, inside the blast of a shot that hits it.
		mine.transform.position = new Vector3(1f, -1f, 0f);
		mine.AddComponent<BoxCollider>().isTrigger = true;
		mine.AddComponent<DetonatableObjectScript>().detonateDelay = 0.2f;
		host.Execute("wait 0.1");
		Shoot(host);
		Assert.Equal(90f, Boss.currentHP);
		GameObject stuck = Array.Find(All<GameObject>(), g => g.name == "Remain(Clone)");
		Assert.NotNull(stuck.transform.parent.GetComponent<BodyPart>());
		Assert.Contains(Boss.GetComponentsInChildren<BodyPart>(), p => Mathf.Abs(p.rigidbody.velocity.x) > 1f);
		// A destroyed object compares false, so this shows the blast set the mine off and it went.
		Assert.False(mine);
	}

	[Fact]
	public void WeaponsGoAfterDestroyTimeAndTheDelegateFreesTheManagersCount()
	{
		GameHost host = Host("BB");
		WeaponScript bb = Prefab<WeaponScript>(WeaponID.BB);
		bb.destroyTime = 0.5f;
		bb.destroyFadeOut = true;
		bb.destroyFadeOutTime = 0.3f;
		WeaponManager manager = PlayScene.instance.currentWeaponManager;
		// A cap of one that blocks creation: the second tap makes nothing.
		manager.maximumCount = new int[] { 1, 1 };
		manager.maxCountPreventsCreation = true;
		host.Execute("tap -1.5 0");
		host.Execute("tap -1.5 0");
		Assert.Equal(1, Count<WeaponScript>(w => w.weaponID == WeaponID.BB));
		// destroyTime 0.5 plus the 0.3 s fade is 0.8 s, so the BB is still there at 0.7 s and gone
		// by 0.85 s.
		host.Execute("wait 0.7");
		Assert.Equal(1, Count<WeaponScript>(w => w.weaponID == WeaponID.BB));
		host.Execute("wait 0.15");
		Assert.Equal(0, Count<WeaponScript>(w => w.weaponID == WeaponID.BB));
		// Once the BB goes, the manager's count is freed and a tap makes one again.
		host.Execute("tap -1.5 0");
		Assert.Equal(1, Count<WeaponScript>(w => w.weaponID == WeaponID.BB));
	}

	[Fact]
	public void WoundsRiseALevelAHitThenFadeAndGo()
	{
		GameHost host = Host("WolverineClaws");
		string[] names = new string[4];
		for (int i = 0; i < names.Length; i++)
		{
			host.Execute("tap -0.2 -0.9");
			host.Execute("wait 0.35");
			WoundScript wound = Boss.head.GetComponentInChildren<WoundScript>();
			names[i] = SpriteOf(wound);
		}
		// Each claw hit raises the wound a level, capped at index 2, so the fourth hit repeats it.
		Assert.Equal(new string[] { "Wound_Cut_Face_0", "Wound_Cut_Face_1", "Wound_Cut_Face_2", "Wound_Cut_Face_2" }, names);
		Assert.Equal(2, Boss.head.GetComponentInChildren<WoundScript>().woundLevel);
		tk2dSprite sprite = Boss.head.GetComponentInChildren<WoundScript>().GetComponent<tk2dSprite>();
		// About five seconds after the last hit the wound is still opaque, is fading by 5.3 s, and
		// is gone by 6.1 s.
		host.Execute("wait 4.9");
		Assert.Equal(1f, sprite.color.a);
		host.Execute("wait 0.4");
		Assert.InRange(sprite.color.a, 0.01f, 0.99f);
		host.Execute("wait 0.8");
		Assert.Null(Boss.head.GetComponentInChildren<WoundScript>());
	}

	[Fact]
	public void WhiteLightSetsAlphaAtOnceOverATimeAfterADelayButNotOnTheSpaceship()
	{
		GameHost host = Host(null);
		Material light = GameObject.Find("WhiteLight").renderer.material;
		// The arguments are the object, the component, the method and its values: alpha alone,
		// then a duration, then a delay.
		host.Execute("send WhiteLight WhiteLightScript SetAlpha 0.5");
		Assert.Equal(0.5f, light.color.a);
		Assert.True(PlayScene.instance.FPSCamera.enabled);
		Assert.Equal(-2f, GameObject.Find("WhiteLight").transform.position.z);
		host.Execute("send WhiteLight WhiteLightScript SetAlpha 1 1");
		host.Execute("wait 0.48");
		// Fading 0.5 to 1 over 1 s, at 0.48 s alpha is about 0.5 + 0.5 × 0.48 = 0.74.
		Assert.InRange(light.color.a, 0.7f, 0.8f);
		host.Execute("wait 0.6");
		Assert.Equal(1f, light.color.a);
		// After the 1 s delay, the 0.5 s fade ends between 0.9 s and 1.6 s.
		host.Execute("send WhiteLight WhiteLightScript SetAlpha 0 0.5 1");
		host.Execute("wait 0.9");
		Assert.Equal(1f, light.color.a);
		host.Execute("wait 0.7");
		Assert.Equal(0f, light.color.a);
		// At alpha 0 the light sits at z 100; while shown it sat at z -2.
		Assert.Equal(100f, GameObject.Find("WhiteLight").transform.position.z);
		host.Execute("stage Spaceship");
		light = GameObject.Find("WhiteLight").renderer.material;
		host.Execute("send WhiteLight WhiteLightScript SetAlpha 0.5");
		Assert.Equal(0f, light.color.a);
	}

	[Fact]
	public void RopeLineFollowsItsSections()
	{
		GameHost host = Host("Pinata");
		host.Execute("swipe -1.5 0.5 0.5 0.5");
		host.Execute("wait 1");
		TestRopeWeaponScript rope = UnityEngine.Object.FindObjectOfType<TestRopeWeaponScript>();
		LineRenderer line = rope.GetComponent<LineRenderer>();
		for (int i = 0; i < 2; i++)
		{
			host.Execute("wait 0.04");
			// After each short wait the line's point i lies within 0.05 of rope section i.
			Assert.True(Vector3.Distance(rope.ropeSections[i].transform.position, line.GetPosition(i)) < 0.05f);
		}
		Assert.NotEqual(rope.transform.position, rope.ropeSections[0].transform.position);
	}
}

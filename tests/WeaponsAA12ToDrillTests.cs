/*
 * Exercises the weapons AA12 through Drill against the boss in a fresh Arcade game: Start selects
 * the weapon with a fixed random seed, then each test drives it with host commands (tap, swipe,
 * drag, wait), raw touches through GameHost.Finger or single EngineHost.Frame steps, and reads the
 * boss's HP, the coins and scene objects between steps. A normal hit usually costs 10 HP and pays
 * 2 coins. The boss's HP is sometimes raised to 1000 so that long sequences do not finish it off.
 */
using System;
using UnityEngine;
using Xunit;
using static TestGame;

// Weapons AA12 to Drill used on the boss through the host's scene and commands.
public class WeaponsAA12ToDrillTests
{
	/// <summary>
	/// Replaced by each Start; every test begins a new game.
	/// </summary>
	GameHost host;

	/// <summary>
	/// The seed makes random outcomes such as hypnosis and pellet spread repeat from run to run;
	/// the guitar test uses 3.
	/// </summary>
	void Start(string iWeapon, int iSeed = 1)
	{
		host = TestGame.Start(StageID.Arcade);
		UnityEngine.Random.seed = iSeed;
		Run("weapon " + iWeapon);
	}

	void Run(params string[] iLines)
	{
		TestGame.Do(host, iLines);
	}

	/// <summary>
	/// Read live on each use, so the values can be compared before and after a step.
	/// </summary>
	static Vector2 Head { get { return GameScene.boss.head.transform.position; } }
	static float HP { get { return GameScene.boss.currentHP; } }
	static float Coins { get { return GameModel.instance.coins; } }

	[Fact]
	public void AA12FacesTheHeadFiresPelletsPerAmmoReloadsAndParks()
	{
		Start("AA12");
		Transform gun = PlayScene.instance.currentWeaponManager.transform;
		for (int shot = 0; shot < 10; shot++)
		{
			// Before the last shot, the test waits and raises the weapon to level 2.
			if (shot == 9)
				Run("wait 1", "level 2");
			float hp = HP, coins = Coins;
			// Shots alternate between the right and left of the head.
			Vector3 touch = new Vector3(shot % 2 == 0 ? 1.5f : -1.5f, 0.3f, 0f);
			GameHost.Finger(touch, TouchPhase.Began);
			Vector3 toHead = GameScene.boss.head.transform.position - touch;
			// On touch the gun is placed 0.3 from the touch, along the line toward the head.
			Assert.True(Vector2.Distance(gun.position, touch + toHead.normalized * 0.3f) < 0.001f);
			// The gun's forward axis (right, flipped when the x scale is negative) points at the
			// head within half a degree.
			Assert.True(Vector2.Angle(gun.rotation * Vector3.right * Mathf.Sign(gun.localScale.x), Head - (Vector2)gun.position) < 0.5f);
			GameHost.Finger(touch, TouchPhase.Ended);
			// Five pellets per shot; the ninth shot (index 8) fires none while reloading, and at
			// level 2 a shot fires seven.
			Assert.Equal(shot == 8 ? 0 : shot == 9 ? 7 : 5, All<GunWeaponScript>().Length);
			// On release the gun is parked off-screen.
			Assert.Equal(GHConst.POS_OFF_SCREEN, gun.position);
			Run("wait 0.5");
			if (shot == 0)
			{
				Assert.True(HP < hp);
				// Coins equal the damage divided by 10, times 2: 2 coins per 10 HP.
				Assert.Equal((hp - HP) / 10f * 2f, Coins - coins);
			}
		}
	}

	[Fact]
	public void AcousticGuitarWearsEveryThirdHardHitAndBreaksWithABonusHit()
	{
		Start("AcousticGuitar", 3);
		Run("swipe -1.5 0.5 -1.5 0.6", "wait 1");
		// Keeps the boss alive through the ten hits.
		GameScene.boss.currentHP = 1000f;
		AcousticGuitarWeaponScript guitar = All<AcousticGuitarWeaponScript>()[0];
		for (int hit = 0; hit <= 9; hit++)
		{
			float hp = HP, coins = Coins;
			// Each hit swings the guitar up, then down onto the head; the first swing starts
			// lower, at -0.7.
			Run("drag AcousticGuitar(Clone) -0.2 " + (hit == 0 ? "-0.7" : "0.3") + " 0.1", "drag AcousticGuitar(Clone) -0.2 -1.2 0.1");
			// Nine hits cost 10 HP each; the tenth costs 50 and pays 6 coins as it breaks.
			Assert.Equal(hit == 9 ? 50f : 10f, hp - HP);
			Assert.Equal(hit == 9 ? 6f : 2f, Coins - coins);
			if (hit < 9)
				Assert.Equal(hit < 3 ? "AcousticGuitar" : hit < 6 ? "AcousticGuitar2" : "AcousticGuitar3", SpriteOf(guitar));
		}
		// Unity's bool conversion is false for a destroyed object; the neck and body pieces
		// replace it.
		Assert.False(guitar);
		Assert.NotNull(GameObject.Find("GuitarNeck(Clone)"));
		Assert.NotNull(GameObject.Find("GuitarBody(Clone)"));
	}

	[Fact]
	public void AmazonDroneDropsItsPackageAtTheTouchAndFliesOutWhileTheBlastHurtsOnlyTheFace()
	{
		Start("AmazonDrone");
		foreach (float x in new float[] { 0.9f, -1.5f })
		{
			float hp = HP, coins = Coins;
			Run("tap " + x + " 0.5");
			AmazonDroneWeaponScript drone = All<AmazonDroneWeaponScript>()[0];
			WeaponScript package = drone.package;
			EngineHost.Frame();
			// One frame after the tap the drone is already beyond x 6, off-screen.
			Assert.True(Mathf.Abs(drone.transform.position.x) > 6f);
			// Steps frames until the drone lets go of the package.
			while (package.transform.parent != null)
				EngineHost.Frame();
			// The package is released within 0.25 of the tapped x.
			Assert.True(Mathf.Abs(package.transform.position.x - x) < 0.25f);
			Run("wait 3");
			Assert.False(drone);
			Assert.False(package);
			// Both drops cost exactly 10 HP and pay 2 coins.
			Assert.Equal(hp - 10f, HP);
			Assert.Equal(coins + 2f, Coins);
		}
	}

	[Fact]
	public void ArabianKnifeBurstsOnAnythingButAKnife()
	{
		Start("ArabianKnife");
		// Counts live explosion effects.
		Func<int> bursts = () => All("explosionPS(Clone)").Length;
		// A thrown knife bursts on the boss: no knife remains and there is one burst.
		Run("swipe -1.5 0.5 -0.3 -1", "wait 0.5");
		Assert.Empty(All<ArabianKnifeCollideScript>());
		Assert.Equal(1, bursts());
		GameObject a = WeaponManagerHandler.InstantiateWeapon(GameScene.Weapon(WeaponID.ArabianKnife), new Vector3(-0.7f, 1f, 0f));
		GameObject b = WeaponManagerHandler.InstantiateWeapon(GameScene.Weapon(WeaponID.ArabianKnife), new Vector3(-0.7f, 1f, 0f));
		Run("wait 0.1");
		// Two knives spawned at one spot are both still alive after 0.1 s, so they do not burst on
		// each other.
		Assert.True(a && b);
		Run("wait 1");
		// A second later both are gone with two more bursts, three in all.
		Assert.False(a || b);
		Assert.Equal(3, bursts());
	}

	[Fact]
	public void CrowSwoopsThroughTheBossAtMostOnceASecondAndLeavesAfterAttackTotalHits()
	{
		Start("Crow");
		Run("tap -1.5 1");
		CrowWeaponScript crow = All<CrowWeaponScript>()[0];
		float hp = HP, last = -1f, x = crow.transform.position.x, dir = 0f, jump = 0f;
		int hits = 0, turns = 0;
		// Stops when the crow is destroyed, or at 60 s of game time.
		while (crow && Time.time < 60f)
		{
			EngineHost.Frame();
			if (HP != hp)
			{
				Assert.Equal(10f, hp - HP);
				// Every hit costs 10 HP, comes at least a second after the previous one and
				// happens low, below y -0.6.
				Assert.True(Time.time - last >= 1f && crow.transform.position.y < -0.6f);
				hp = HP;
				last = Time.time;
				hits++;
			}
			if (!crow)
				break;
			// dx is this frame's horizontal move; its largest size shows the crow never teleports.
			float dx = crow.transform.position.x - x;
			x += dx;
			jump = Mathf.Max(jump, Mathf.Abs(dx));
			// A change of direction counts as a turn only when it happens high, above y 0.5.
			if (dx * dir < 0f && crow.transform.position.y > 0.5f)
				turns++;
			dir = dx != 0f ? dx : dir;
		}
		// The crow leaves after five hits, having turned at least eight times.
		Assert.False(crow);
		Assert.Equal(5, hits);
		Assert.True(turns >= 8);
		// Left of the head each swoop ends right of the start, and it flies back, never jumps.
		Assert.True(jump < 0.25f);
	}

	[Fact]
	public void CrowbarHardHitsShakeHeadAndBodyInShrinkingAlternatePushesAndSomeHypnotise()
	{
		Start("Crowbar");
		Run("swipe -1.5 0.5 -1.5 0.6", "wait 1");
		// Keeps the boss alive through the four hits.
		GameScene.boss.currentHP = 1000f;
		int hypnotised = 0;
		for (int hit = 0; hit < 4; hit++)
		{
			// The pushes leave the boss sliding (no floor friction): its head is dragged back under the crowbar.
			Run("drag head -0.2 -1.2 0.1");
			float hp = HP;
			// The first swing starts from -0.7 and sends no pulses; later swings start from 0.3.
			Run("drag Crowbar(Clone) -0.2" + (hit == 0 ? " -0.7" : " 0.3") + " 0.1", "drag Crowbar(Clone) -0.2 -1.2");
			Assert.Equal(10f, hp - HP);
			hypnotised += GameScene.boss.currentExpression == BossExpression.Hypnotised ? 1 : 0;
			float last = 0f;
			int pulses = 0;
			for (int frame = 0; frame < 12; frame++)
			{
				// Head and body are pushed alike; the joined boss shows the pushes in its mean velocity, and the
				// first pushes change the head's own speed by at least 1.
				float before = BossVelocity().x, headBefore = GameScene.boss.head.rigidbody.velocity.x;
				EngineHost.Frame();
				float dv = BossVelocity().x - before;
				// A change in mean velocity of 1E-4 or more counts as a pulse.
				bool pulse = Mathf.Abs(dv) >= 1E-4f;
				// Pulses come only after the first hit, alternate in sign and each is smaller than
				// the last.
				Assert.True(!pulse || hit > 0 && dv * last <= 0f && (last == 0f || Mathf.Abs(dv) < Mathf.Abs(last)));
				// Only the first three pulses must move the head's own speed by at least 1.
				Assert.True(!pulse || pulses >= 3 || Mathf.Abs(GameScene.boss.head.rigidbody.velocity.x - headBefore) >= 1f);
				pulses += pulse ? 1 : 0;
				last = pulse ? dv : last;
			}
			// The first hit pulses never; each later hit pulses at least six times in 12 frames.
			Assert.True(hit == 0 ? pulses == 0 : pulses >= 6);
		}
		// With seed 1, one or two of the four hits hypnotise.
		Assert.InRange(hypnotised, 1, 2);
	}

	[Fact]
	public void CubFlipsTheBossTurnsAtAWallEatsAndAfterTheSeventhFiresThemBackAndPopsABox()
	{
		Start("Cub");
		// A short swipe near the floor places the cub.
		Run("swipe -1.5 -1.2 -1.6 -1.2");
		CubWeaponScript cub = All<CubWeaponScript>()[0];
		// Steps until the shovel is raised, the moment of the flip.
		while (cub.shovel.GetComponent<tk2dSprite>().CurrentSprite.name != "CubShovelUp")
			EngineHost.Frame();
		Assert.True(cub.rigidbody.velocity.x > 0f);
		EngineHost.Frame();
		// Next frame the boss's body is moving up at 3 or more.
		Assert.True(GameScene.boss.body.rigidbody.velocity.y >= 3f);
		// Steps until the cub reverses; it must be at the right wall, beyond x 1.9, and facing
		// left.
		while (cub.rigidbody.velocity.x >= 0f)
			EngineHost.Frame();
		Assert.True(cub.transform.position.x > 1.9f && cub.transform.localScale.x < 0f);
		// Dumbbells become the food dropped for the cub.
		Run("weapon Dumbbell");
		int eaten = 0;
		for (int i = 0; i < 20 && All<CubGarbageBox>().Length == 0; i++)
		{
			int bars = Array.FindAll(cub.bars, bar => bar.activeSelf).Length;
			// Drops a dumbbell 0.4 ahead of the shovel in the direction of travel, but only inside
			// the walls.
			float x = cub.shovel.transform.position.x + Mathf.Sign(cub.rigidbody.velocity.x) * 0.4f;
			if (Mathf.Abs(x) < 1.9f)
				Run("swipe " + x + " -0.6 " + x + " -0.7");
			for (float t = 0f; t < 1f && All<CubGarbageBox>().Length == 0; t += Time.deltaTime)
				EngineHost.Frame();
			int now = Array.FindAll(cub.bars, bar => bar.activeSelf).Length;
			// Each round adds at most one bar; the seventh bite shows a box with all six bars lit.
			Assert.True(now == bars || now == bars + 1 || now == 6 && All<CubGarbageBox>().Length == 1);
			eaten += now > bars || All<CubGarbageBox>().Length == 1 ? 1 : 0;
		}
		Assert.Equal(7, eaten);
		int dumbbells = All<DumbbellWeaponScript>().Length;
		GameScene.boss.currentHP = 1000f;
		Run("wait 1.6");
		// 1.6 s later six more dumbbells are in play, the boss is hurt, the bars are cleared and
		// the box shows dumbbells.
		Assert.Equal(dumbbells + 6, All<DumbbellWeaponScript>().Length);
		Assert.True(HP < 1000f);
		Assert.DoesNotContain(cub.bars, bar => bar.activeSelf);
		Assert.All(All<CubGarbageBox>()[0].boxSides, side => Assert.Equal("Dumbbell", side.CurrentSprite.name));
	}

	[Fact]
	public void CupidArrowFallsSticksHurtsAndTurnsTheBossAwayFromTheHit()
	{
		Start("Cupid");
		foreach (float x in new float[] { -0.2f, 0.75f, -1.5f })
		{
			// The head's spin is sampled before each tap to measure the turn the hit gives.
			float hp = HP, coins = Coins, spin = GameScene.boss.head.rigidbody.angularVelocity.z;
			Run("tap " + x + " 0", "wait 1");
			CupidArrowWeaponScript arrow = All<CupidArrowWeaponScript>()[All<CupidArrowWeaponScript>().Length - 1];
			// A stuck arrow loses its rigidbody and collider.
			Assert.True(arrow.rigidbody == null && arrow.collider == null);
			float turn = GameScene.boss.head.rigidbody.angularVelocity.z - spin;
			// At x -1.5 the arrow misses the boss and sticks in the bottom wall at the tapped x,
			// doing no damage.
			if (x < -1f)
			{
				Assert.Equal("BottomWall", arrow.transform.parent.name);
				Assert.Equal(x, arrow.transform.position.x, 3);
				Assert.Equal(hp, HP);
			}
			else
			{
				Assert.Equal(GHConst.TAG_BODY_PART, arrow.transform.parent.tag);
				Assert.Equal(hp - 10f, HP);
				Assert.Equal(coins + 2f, Coins);
			}
			// In every case the head's spin changes by more than 0.3: downward for taps left of 0,
			// upward otherwise.
			Assert.True(x < 0f ? turn < -0.3f : turn > 0.3f);
		}
	}

	[Fact]
	public void DrillFollowsTheDragTowardTheHeadHurtsWhatItCrossesLatchesTicksAndDetaches()
	{
		Start("Drill");
		// The tap places the drill exactly at the touch.
		Run("tap -1.5 0.5", "wait 0.5");
		DrillWeaponScript drill = All<DrillWeaponScript>()[0];
		Assert.Equal(new Vector2(-1.5f, 0.5f), (Vector2)drill.transform.position);
		Run("drag Drill(Clone) -0.8 -0.6 0.2");
		Vector2 touch = new Vector2(-0.8f, -0.6f), drillAt = drill.transform.position;
		// While dragged, the drill stays 0.05 to 0.22 from the touch, on the side facing the head
		// within 3 degrees.
		Assert.InRange(Vector2.Distance(drillAt, touch), 0.05f, 0.22f);
		Assert.True(Vector2.Angle(drillAt - touch, Head - touch) < 3f);
		float hp = HP;
		// A drag that crosses the boss costs 10 HP without latching.
		Run("drag Drill(Clone) 0.22 -1.15 0.1", "wait 1");
		Assert.Equal(hp - 10f, HP);
		Assert.Null(drill.GetComponentInChildren<FixedJoint>());
		// Dragging onto the head costs another 10 and latches with a FixedJoint.
		Run("drag Drill(Clone) -0.2 -1.2 0.1");
		Assert.Equal(hp - 20f, HP);
		Assert.NotNull(drill.GetComponentInChildren<FixedJoint>());
		// Latched, the drill goes where the head is moved; detached, it stays.
		float drillX = drill.transform.position.x;
		GHTool.MoveBy(GameScene.boss.head.gameObject, Vector3.left * 0.5f, 0.2f);
		Run("wait 0.3");
		Assert.InRange(drillX - drill.transform.position.x, 0.4f, 0.6f);
		// 1.9 s later the ticks bring the total loss to 60, then the drill detaches with an
		// explosion.
		Run("wait 1.9");
		Assert.Equal(hp - 60f, HP);
		Assert.Null(drill.GetComponentInChildren<FixedJoint>());
		Assert.NotNull(GameObject.Find("detachExplosionPrefab(Clone)"));
		Vector3 detached = drill.transform.position;
		// Once detached, the drill stays put when the head moves and causes no further damage.
		GHTool.MoveBy(GameScene.boss.head.gameObject, Vector3.right, 0.2f);
		Run("wait 1");
		Assert.Equal(detached, drill.transform.position);
		Assert.Equal(hp - 60f, HP);
	}
}

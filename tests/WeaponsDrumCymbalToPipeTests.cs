using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

// Weapons DrumCymbal to Pipe played from the host on the Arcade stage: the boss lies on the floor, head at x -0.4..0,
// body at 0.04..0.4, tops at y -1.0 and -0.9. Weapon damage is 10 (15 at level 2), coins 2 a hit.
public class WeaponsDrumCymbalToPipeTests
{
	GameHost host;

	static BossScript Boss { get { return GameScene.boss; } }

	void Start(WeaponID iWeapon)
	{
		host = TestGame.Start(StageID.Arcade);
		UnityEngine.Random.seed = 1;
		host.Execute("weapon " + iWeapon);
	}

	void Do(params string[] iLines)
	{
		Assert.DoesNotContain("error", TestGame.Do(host, iLines));
	}

	[Fact]
	public void DrumCymbalsClapOnceOnAPartBetweenThemThenGo()
	{
		Start(WeaponID.DrumCymbal);
		float coins = GameModel.instance.coins;
		Do("tap 1.5 1", "wait 1");
		Assert.Equal(100f, Boss.currentHP);
		Assert.Empty(All<DrumCymbalWeaponScript>());
		// Head and body are both between the cymbals: one clap, one hit.
		Do("tap 0.02 -0.9", "wait 0.3");
		Assert.Equal(90f, Boss.currentHP);
		Assert.Equal(coins + 2f, GameModel.instance.coins);
		Assert.Single(All<DrumCymbalWeaponScript>());
		Do("wait 0.5");
		Assert.Equal(90f, Boss.currentHP);
		Assert.Empty(All<DrumCymbalWeaponScript>());
	}

	[Fact]
	public void DumbbellHurtsFromAThirdOfVelocityToExplodeAndHalfTheHitsSayOuch()
	{
		Start(WeaponID.Dumbbell);
		string[] xs = { "-1.9", "-1.6", "-1.3", "-1", "-0.7", "-1.75" };
		HashSet<BossExpression> faces = new HashSet<BossExpression>();
		for (int i = 0; i < xs.Length; i++)
		{
			float hp = Boss.currentHP;
			// Thrown up to the roof, it falls beside the boss; then dragged up, over the body, and let
			// go just above it (a soft landing) or 1.1 above it (about 4.6 units/s).
			Do("swipe " + xs[i] + " 0 " + xs[i] + " 1", "wait 1.5", "drag Dumbbell(Clone)#" + i + " " + xs[i] + " 0.3 0.2", "drag Dumbbell(Clone)#" + i + " 0.22 " + (i == 0 ? "-0.75" : "0.3") + " 0.2", "wait 0.6");
			Assert.Equal(i == 0 ? hp : hp - 10f, Boss.currentHP);
			if (i > 0)
				faces.Add(Boss.currentExpression);
		}
		Assert.Equal(new[] { BossExpression.Hurt, BossExpression.Ouch }, faces.OrderBy(f => f.ToString()));
	}

	[Fact]
	public void EarthSpellPunchesTheHeadInsteadOfBeingThrown()
	{
		Start(WeaponID.EarthSpell);
		Do("tap 1.5 1");
		Assert.Equal(90f, Boss.currentHP);
		Do("level 2", "swipe -1 0 1 0");
		Assert.Equal(75f, Boss.currentHP);
		Assert.Equal(BossExpression.Hurt, Boss.currentExpression);
	}

	[Fact]
	public void PendulumSwingsRoundAboveTheCameraHitsOnceWithAPushAndGoesAtTheFarSide()
	{
		Start(WeaponID.Pendulum);
		Vector3 anchor = new Vector3(0f, 3f, 0f), tap = new Vector3(0.6f, -1f, 0f);
		Do("tap 0.6 -1", "wait 0.1");
		Vector3 pos = All<PendulumWeaponScript>()[0].transform.position;
		pos.z = 0f;
		Assert.True(pos.x < -3f);
		Assert.Equal((tap - anchor).magnitude, (pos - anchor).magnitude, 3);
		Do("wait 1.2");
		Assert.Equal(90f, Boss.currentHP);
		Assert.True(Boss.body.transform.position.x > 0.5f);
		Do("wait 0.8");
		Assert.Empty(All<PendulumWeaponScript>());
		Assert.Equal(90f, Boss.currentHP);
		// One set to swing for 2 s starts as far out and is still swinging after 3.5 s.
		Prefab<PendulumWeaponScript>(WeaponID.Pendulum).swingTime = 2f;
		Do("tap 0.6 -1", "wait 0.1");
		Assert.True(All<PendulumWeaponScript>()[0].transform.position.x < -3f);
		Do("wait 3.5");
		Assert.NotEmpty(All<PendulumWeaponScript>());
	}

	[Fact]
	public void PendulumShinkuHitsShinkuHitsTimesForAThird()
	{
		Start(WeaponID.Pendulum);
		Prefab<PendulumWeaponScript>(WeaponID.Pendulum).shinkuChance = new float[] { 1f, 1f };
		float coins = GameModel.instance.coins;
		Do("tap 0.22 -0.85", "wait 2");
		Assert.Equal(100f - 4f * 10f / 3f, Boss.currentHP, 3);
		Assert.Equal(coins + 4f * 2f / 3f, GameModel.instance.coins, 3);
	}

	[Fact]
	public void PepperSprayPlacedThenDraggedHurtsLiftsAndReddensOnlyWhileSprayed()
	{
		Start(WeaponID.PepperSpray);
		Do("tap -1 -0.5", "wait 0.5");
		Vector3 pos = All<PepperSprayWeaponScript>()[0].transform.position;
		Assert.Equal(new Vector2(-1f, -0.5f), new Vector2(pos.x, pos.y));
		Assert.Equal(100f, Boss.currentHP);
		// Held on the head just long enough for the first burst to hit it.
		Do("drag PepperSpray(Clone) -0.3 -1.1 0.1");
		Assert.Equal(90f, Boss.currentHP);
		Assert.True(Boss.head.transform.position.y > -1.15f);
		Assert.True(Boss.body.GetComponent<tk2dSprite>().color.g < 1f);
		float hp = Boss.currentHP;
		Do("wait 1");
		Assert.Equal(hp, Boss.currentHP);
	}

	[Fact]
	public void PianoHurtsOnlyWhileFallingCrashesAndTheOldestIsFlungOutPastTheCap()
	{
		Start(WeaponID.Piano);
		Do("tap 0.22 0.5", "wait 0.05");
		PianoWeaponScript first = All<PianoWeaponScript>()[0];
		Assert.Equal(0.22f, first.transform.position.x, 2);
		Assert.True(first.transform.position.y > 1.9f);
		Do("wait 1.5");
		Assert.True(first.hasHitFloor);
		Assert.True(Boss.currentHP < 100f && Boss.currentHP % 10f == 0f);
		float hp = Boss.currentHP;
		Do("tap 1.6 0.5", "wait 1.5", "drag head 1.6 -1.2 0.3", "wait 0.5");
		Assert.Equal(hp, Boss.currentHP);
		// A third piano at level 1 (cap 2): the first flies off and goes, and the cap holds after.
		Do("tap -1.5 0.5", "wait 0.1");
		Assert.True(first.rigidbody.velocity.y > 0f);
		Do("wait 2", "tap -1 0.5", "wait 2", "tap -0.5 0.5", "wait 2");
		Assert.False(first);
		Assert.Equal(2, All<PianoWeaponScript>().Length);
	}

	[Fact]
	public void PinataLaunchedFromUnderTheRoofWearsAndBurstsIntoCandies()
	{
		Start(WeaponID.Pinata);
		Do("swipe -1 0 0 -1");
		PinataWeaponScript pinata = All<PinataWeaponScript>()[0];
		Assert.Equal(new Vector2(-0.5f, 1.4f), new Vector2(pinata.transform.position.x, pinata.transform.position.y));
		Do("wait 0.1");
		Assert.Equal(10f / Mathf.Sqrt(2f), pinata.rigidbody.velocity.x, 3);
		Do("wait 1");
		Assert.InRange(pinata.PinataHitPoint, 1f, 299f);
		Assert.Equal("Pinata", SpriteOf(pinata));
		// A tap whacks it upward when not auto-aiming, and it cannot be dragged for a while.
		PlayScene.instance.currentWeaponManager.tapToAutoAim = false;
		Do("tap 1 0", "wait 0.02");
		PinataWeaponScript whacked = All<PinataWeaponScript>()[1];
		Assert.True(whacked.rigidbody.velocity.y > 0f);
		Assert.False(whacked.GetComponent<DraggableObject>().isDraggable);
		// A worn one at level 2 bursts on its next hit into 50 candies, opens and goes 3 s later.
		Prefab<PinataWeaponScript>(WeaponID.Pinata).PinataHitPoint = 50f;
		Do("level 2", "swipe -1.5 0 -1.5 -1", "wait 0.5");
		PinataWeaponScript burst = All<PinataWeaponScript>()[2];
		Assert.Equal("PinataOpened", SpriteOf(burst));
		Assert.Equal(50, All("PinataCandy(Clone)").Length);
		Do("wait 3");
		Assert.False(burst);
	}

	[Fact]
	public void PipeHardHitsShakeTheBossAndTenTurnTheWaterOnForThreeSeconds()
	{
		Start(WeaponID.Pipe);
		// Thrown through the boss it hits five parts hard; dragged back through, five more.
		Do("tap -1.5 0", "wait 1");
		PipeWeaponScript pipe = All<PipeWeaponScript>()[0];
		ParticleSystem water = pipe.transform.Find("WaterPS").particleSystem;
		Assert.False(water.enableEmission);
		Assert.NotEqual(0.3f - 0.08f, Boss.body.transform.position.x, 2);
		Do("drag Pipe(Clone) -1.5 -1 0.1");
		Assert.True(water.enableEmission);
		Do("wait 3.1");
		Assert.False(water.enableEmission);
	}

	[Fact]
	public void PipeFastAtTheKillSeversTheHeadOnlyRatedR()
	{
		for (int ratedR = 0; ratedR < 2; ratedR++)
		{
			Start(WeaponID.Pipe);
			GameModel.ratedR = ratedR == 1;
			try
			{
				Boss.currentHP = 5f;
				Do("tap -1.5 0", "wait 0.5");
				Assert.True(Boss.IsBossDead());
				Assert.Equal(ratedR == 1, Boss.head.transform.parent == null);
			}
			finally
			{
				GameModel.ratedR = false;
			}
		}
	}
}

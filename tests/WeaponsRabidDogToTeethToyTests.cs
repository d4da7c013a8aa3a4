using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

// Weapons RabidDog to TeethToy played through the host's scene and commands (Arcade; the boss lies on the floor
// from x = -0.4, head, to x = 1.1).
public class WeaponsRabidDogToTeethToyTests
{
	GameHost host;
	float hp, coins;

	void Start(WeaponID iWeapon)
	{
		host = TestGame.Start(StageID.Arcade);
		UnityEngine.Random.seed = 3;
		Do("weapon " + iWeapon);
		Mark();
	}

	string Do(string iLine)
	{
		return host.Execute(iLine);
	}

	void Mark()
	{
		hp = GameScene.boss.currentHP;
		coins = GameModel.instance.coins;
	}

	// The boss was hurt iHits times by iWeapon at level one since Mark.
	void Hurt(WeaponID iWeapon, int iHits)
	{
		WeaponScript weapon = Prefab<WeaponScript>(iWeapon);
		Assert.Equal(hp - iHits * weapon.damage[0], GameScene.boss.currentHP);
		Assert.Equal(coins + iHits * weapon.coinsPerHit[0], GameModel.instance.coins);
		Mark();
	}

	static T One<T>() where T : UnityEngine.Object
	{
		return All<T>().Single();
	}

	[Fact]
	public void RabidDogWalksTowardTheBossAndBitesOnlyWhenItsHeadTouches()
	{
		Start(WeaponID.RabidDog);
		// Swiped up into the left corner: it faces the boss (mirrored) and walks right.
		Do("swipe -2 0.5 -2 0.6");
		RabidDogWeaponScript dog = One<RabidDogWeaponScript>();
		EngineHost.Run(2f);
		Assert.True(dog.transform.localScale.x < 0 && dog.rigidbody.velocity.x > 0);
		Assert.NotEqual(0f, dog.headJoint.transform.rotation.eulerAngles.z);
		// In reach the mouth opens and closes, but it bites nothing until its head meets a part.
		bool opened = false;
		while (dog.headJoint.transform.position.x < -0.55f)
		{
			EngineHost.Frame();
			opened |= SpriteOf(dog.head) == dog.mouthOpenImage;
		}
		Assert.True(opened);
		Hurt(WeaponID.RabidDog, 0);
		EngineHost.Run(1.5f);
		Assert.True(GameScene.boss.currentHP <= hp - 20f);
		Hurt(WeaponID.RabidDog, (int)((hp - GameScene.boss.currentHP) / 10f));
		// The head pulled out of its teeth but not out of reach, it bites nothing until it meets it again.
		Do("drag head 0.3 -1.2 0.1");
		Mark();
		while (GameScene.boss.head.transform.position.x - dog.headJoint.transform.position.x > 0.28f)
			EngineHost.Frame();
		Hurt(WeaponID.RabidDog, 0);
	}

	[Fact]
	public void RainArrowsFallFromTheRoofStickAndSpreadInFrenzy()
	{
		Start(WeaponID.RainArrows);
		// A tap drops a tenth of the count (1, the loop makes it 2) at the touch; a second tap
		// within the cooldown drops none. Away from the boss they stick in the floor.
		Do("tap -1.5 0");
		Do("tap -1.5 0");
		Do("wait 1");
		RainArrowsWeaponScript[] arrows = All<RainArrowsWeaponScript>();
		Assert.Equal(2, arrows.Length);
		Assert.All(arrows, a => Assert.True(a.transform.parent.name == "BottomWall" && a.rigidbody == null && SpriteOf(a).StartsWith("RainArrowsWall")));
		Hurt(WeaponID.RainArrows, 0);
		Do("tap 0.2 0.5");
		Do("wait 1");
		Hurt(WeaponID.RainArrows, 2);
		Assert.Equal(2, All<RainArrowsWeaponScript>().Count(a => a.transform.parent.GetComponent<BodyPart>() != null));
		// Below 30 HP the full count falls spread about the camera centre, whatever the touch.
		GameScene.boss.currentHP = hp = 25f;
		Do("tap -1.5 0");
		Do("wait 2");
		Assert.True(GameScene.boss.currentHP < 25f);
		arrows = All<RainArrowsWeaponScript>();
		Assert.Equal(10, arrows.Length);
		Assert.All(arrows, a => Assert.InRange(a.transform.position.x, -0.95f, 0.95f));
	}

	[Fact]
	public void RandomWeaponGrenadeSpawnsAWeaponOfItsListButNeverTheLast()
	{
		Start(WeaponID.RandomWeaponGrenade);
		Do("swipe -1.5 0 0.2 -1");
		Do("wait 0.5");
		Assert.True(GameScene.boss.currentHP < hp);
		for (int i = 0; i < 8; i++)
		{
			Do("swipe -1.5 0 -2 0");
			Do("wait 0.3");
		}
		string[] spawned = All<WeaponScript>().Select(w => w.name).ToArray();
		Assert.Empty(All<RandomWeaponGrenadeWeaponScript>());
		Assert.Contains("Dumbbell(Clone)", spawned);
		Assert.Contains("ScaryLantern(Clone)", spawned);
		Assert.DoesNotContain("Rocket(Clone)", spawned);
		Assert.Equal(9, spawned.Length);
	}

	[Fact]
	public void RocketExplodesOnContactHurtsSeversShakesAndLeavesSmoke()
	{
		Start(WeaponID.Rocket);
		Do("swipe -1.5 0 -2 0");
		Do("wait 0.5");
		Assert.Empty(All<RocketWeaponScript>());
		Hurt(WeaponID.Rocket, 0);
		GameModel.ratedR = true;
		try
		{
			Prefab<RocketWeaponScript>(WeaponID.Rocket).chanceToSeverLimbsOnHit[0] = 1f;
			Do("swipe -1.5 0 0.2 -1");
			while (All<RocketWeaponScript>().Length > 0)
				EngineHost.Frame();
			Assert.NotEqual(new Vector3(0f, 0f, -10f), Camera.main.transform.position);
		}
		finally
		{
			GameModel.ratedR = false;
		}
		Do("wait 0.5");
		// Only the body is hurt (once); the limbs in the 1-unit radius are severed, the far foot not.
		Hurt(WeaponID.Rocket, 1);
		Assert.Equal(new string[] { "head", "leftHand", "rightHand", "leftFoot" }, All<BodyPart>().Where(p => p.transform.parent == null).Select(p => p.name).ToArray());
		// The far foot stays joined to the body where it was; the severed head goes its own way.
		Func<string, Vector3> fromBody = name => GameObject.Find(name).transform.position - GameScene.boss.body.transform.position;
		Vector3 foot = fromBody("rightFoot"), head = fromBody("head");
		Do("wait 1");
		Assert.InRange(Vector3.Distance(foot, fromBody("rightFoot")), 0f, 0.01f);
		Assert.True(Vector3.Distance(head, fromBody("head")) > 0.1f);
		GameObject smoke = GameObject.Find("smokeRemainPS");
		Assert.True(smoke.transform.parent == null && !smoke.particleSystem.enableEmission);
		Do("wait 2");
		Assert.Null(GameObject.Find("smokeRemainPS"));
	}

	[Fact]
	public void SandPileInTheEyesCompletesObjective20()
	{
		Start(WeaponID.SandPile);
		Do("swipe 1 0 2 -1");
		Do("wait 0.5");
		Assert.Equal(ObjectiveState.Showing, GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective20).objectiveState);
		Do("swipe -1.5 1 -0.3 -1.2");
		Do("wait 0.4");
		Assert.Equal("Expression_SandInEyes_0", SpriteOf(GameScene.boss.head));
		Assert.Equal(ObjectiveState.Completed, GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective20).objectiveState);
		Hurt(WeaponID.SandPile, 0);
	}

	[Fact]
	public void SantaSleighFliesInFromTheOtherSideAndHitsOnce()
	{
		Start(WeaponID.SantaSleigh);
		// A touch left of the middle: from off screen top right, through the touch into the head.
		Do("tap 0 -0.8");
		SantaSleighWeaponScript santa = One<SantaSleighWeaponScript>();
		Assert.True(santa.transform.position.x > 2.2f && santa.transform.position.y > 1.6f);
		Do("wait 0.6");
		Assert.False(santa);
		Hurt(WeaponID.SantaSleigh, 1);
		Assert.Contains(GameScene.boss.head.transform.Cast<Transform>(), t => t.name == "remainPrefabs0(Clone)");
		// Right of the middle: from the top left, mirrored; it misses and ends on the right wall.
		Do("tap 1 0.5");
		santa = One<SantaSleighWeaponScript>();
		Assert.True(santa.transform.position.x < -2.2f && santa.transform.localScale.x < 0f);
		Do("wait 1");
		Assert.False(santa);
		Hurt(WeaponID.SantaSleigh, 0);
		// Level 2: about half wave and fly slower by santaSlowdown; level 1 never waves.
		Do("level 2");
		int waved = 0;
		for (int i = 0; i < 8; i++)
		{
			Do("tap 1 0.5");
			EngineHost.Frame();
			santa = One<SantaSleighWeaponScript>();
			bool waving = santa.wavingSanta.activeSelf;
			waved += waving ? 1 : 0;
			Assert.Equal(waving ? 10f / 1.5f : 10f, santa.rigidbody.velocity.magnitude, 2);
			Do("wait 1");
		}
		Assert.InRange(waved, 1, 7);
	}

	[Fact]
	public void ScaryLanternSwipedFrom3UnitsBackOrTappedDownward()
	{
		Start(WeaponID.ScaryLantern);
		Do("swipe -1 1 0 -1");
		WeaponScript lantern = One<WeaponScript>();
		EngineHost.Frame();
		Vector3 back = new Vector3(0f, -1f, -0.54f) - new Vector3(1f, -2f, 0f).normalized * 3f;
		Assert.True(Vector3.Distance(back, lantern.transform.position) < 0.5f);
		Assert.NotEqual(0f, lantern.rigidbody.angularVelocity.z);
		Do("wait 1");
		Hurt(WeaponID.ScaryLantern, 1);
		// A tap below the boss would aim up at it: reversed, so it goes down and away.
		Do("tap 1.8 -1.35");
		lantern = All<WeaponScript>().Last();
		EngineHost.Frame();
		Assert.True(lantern.rigidbody.velocity.y < 0f && lantern.rigidbody.velocity.x > 0f);
		Do("wait 1");
		// Not auto-aiming, a tap aims at the camera, reversed downward, and drops on the boss.
		PlayScene.instance.currentWeaponManager.tapToAutoAim = false;
		Do("tap 1.5 -0.5");
		lantern = All<WeaponScript>().Last();
		EngineHost.Frame();
		Assert.True(lantern.rigidbody.velocity.y < 0f && lantern.rigidbody.velocity.x > 0f);
		Do("wait 1");
		Hurt(WeaponID.ScaryLantern, 1);
	}

	[Fact]
	public void TeapotTiltsTowardTheBossAndPoursWhenTipped()
	{
		Start(WeaponID.Teapot);
		Do("tap -1.5 0.5");
		Do("wait 1");
		TeapotWeaponScript teapot = One<TeapotWeaponScript>();
		// Held off to the right it leans toward the boss, not past 90 degrees: nothing pours.
		Do("drag Teapot(Clone) 0.8 0.3 1");
		float tilt = teapot.transform.rotation.eulerAngles.z;
		Assert.True(tilt > 1f && tilt < 90f);
		Assert.DoesNotContain(All<WeaponScript>(), w => w.name == "CoffeeLiquid(Clone)");
		// Held above the boss it tips over and pours a drop every 3 ticks, 10 in all.
		Do("drag Teapot(Clone) 0.1 1 1");
		Assert.InRange(teapot.transform.rotation.eulerAngles.z, 90f, 270f);
		Assert.InRange(All<WeaponScript>().Count(w => w.name == "CoffeeLiquid(Clone)"), 3, 5);
		Assert.NotEqual(teapot.emptyExplosionPS, teapot.destroyPSPrefab);
		Do("drag Teapot(Clone) 0.1 1 3");
		Assert.Equal(10, All<WeaponScript>().Count(w => w.name == "CoffeeLiquid(Clone)"));
		Assert.Equal(teapot.emptyExplosionPS, teapot.destroyPSPrefab);
		Assert.Null(GameObject.Find("TeapotSpillPS(Clone)"));
		// One with no cup tip aims from its own place.
		Prefab<TeapotWeaponScript>(WeaponID.Teapot).cupTip = null;
		Do("tap -1.5 0.5");
		Do("wait 1");
		teapot = All<TeapotWeaponScript>().Single(t => t.cupTip == null);
		Do("drag Teapot(Clone)#1 0.8 0.3 1");
		Assert.Equal(new Vector2(0.8f, 0.3f) - (Vector2)teapot.handle.transform.localPosition, (Vector2)teapot.transform.position);
		Assert.InRange(teapot.transform.rotation.eulerAngles.z, 1f, 90f);
	}

	[Fact]
	public void TeethToyHopsFacesTheHeadAndHurtsWithACooldown()
	{
		Start(WeaponID.TeethToy);
		Do("tap -1.5 -1");
		TeethToyWeaponScript toy = One<TeethToyWeaponScript>();
		Do("wait 0.5");
		Hurt(WeaponID.TeethToy, 1);
		// Right of the head it faces left (unmirrored), hops toward it, and turns past it.
		float top = -2f;
		bool facedRight = false;
		for (float t = 0f; t < 3f; t += Time.fixedDeltaTime)
		{
			EngineHost.Frame();
			top = Mathf.Max(top, toy.transform.position.y);
			facedRight |= toy.transform.localScale.x < 0f && toy.transform.position.x < GameScene.boss.head.transform.position.x;
		}
		Assert.True(top > -1f && facedRight);
		// Hits: one now; a second contact within the level's 1 s cooldown does not hurt; after it, it does.
		toy.jumpCount = 0;
		Do("wait 1.5");
		Mark();
		Vector3 away = new Vector3(-1.5f, -1.3f, toy.transform.position.z), on = GameScene.boss.head.transform.position;
		on.z = away.z;
		float[] waits = { 0f, 0.5f, 1.1f };
		int[] hits = { 1, 0, 1 };
		for (int i = 0; i < 3; i++)
		{
			toy.transform.position = away;
			EngineHost.Run(waits[i]);
			toy.transform.position = on;
			EngineHost.Frame();
			Hurt(WeaponID.TeethToy, hits[i]);
		}
		// Wound for two hops, a new toy hops twice and then only stands.
		Prefab<TeethToyWeaponScript>(WeaponID.TeethToy).jumpCount = 2;
		Do("tap -1.5 -1");
		toy = All<TeethToyWeaponScript>().Single(t => t != toy);
		int hops = 0;
		for (float t = 0f, vy = 0f; t < 5f; t += Time.fixedDeltaTime, vy = toy.rigidbody.velocity.y)
		{
			EngineHost.Frame();
			if (vy <= 0f && toy.rigidbody.velocity.y > 1f)
				hops++;
		}
		Assert.Equal(2, hops);
	}
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

// Weapons W1 to W9 used on the boss through the host's scene and commands.
public class WeaponsW1toW9Tests
{
	GameHost host;

	void Start(string iWeapon, int iSeed = 1)
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "W1to9" + Guid.NewGuid());
		host = new GameHost(StageID.Arcade);
		UnityEngine.Random.seed = iSeed;
		Run("weapon " + iWeapon);
	}

	string Run(params string[] iLines)
	{
		string said = "";
		foreach (string line in iLines)
			said += host.Execute(line);
		return said;
	}

	static T[] All<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType<T>();
	}

	static void Finger(Vector3 iWorld, TouchPhase iPhase)
	{
		Input.SetTouch(Camera.main.WorldToScreenPoint(iWorld), iPhase);
		EngineHost.Frame();
	}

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
			if (shot == 9)
				Run("wait 1", "level 2");
			float hp = HP, coins = Coins;
			Vector3 touch = new Vector3(shot % 2 == 0 ? 1.5f : -1.5f, 0.3f, 0f);
			Finger(touch, TouchPhase.Began);
			Vector3 toHead = GameScene.boss.head.transform.position - touch;
			Assert.True(Vector2.Distance(gun.position, touch + toHead.normalized * 0.3f) < 0.001f);
			Assert.True(Vector2.Angle(gun.rotation * Vector3.right * Mathf.Sign(gun.localScale.x), Head - (Vector2)gun.position) < 0.5f);
			Finger(touch, TouchPhase.Ended);
			Assert.Equal(shot == 8 ? 0 : shot == 9 ? 7 : 5, All<GunWeaponScript>().Length);
			Assert.Equal(GHConst.POS_OFF_SCREEN, gun.position);
			Run("wait 0.5");
			if (shot == 0)
			{
				Assert.True(HP < hp);
				Assert.Equal((hp - HP) / 10f * 2f, Coins - coins);
			}
		}
	}

	[Fact]
	public void AcousticGuitarWearsEveryThirdHardHitAndBreaksWithABonusHit()
	{
		Start("AcousticGuitar", 3);
		Run("swipe -1.5 0.5 -1.5 0.6", "wait 1");
		GameScene.boss.currentHP = 1000f;
		AcousticGuitarWeaponScript guitar = All<AcousticGuitarWeaponScript>()[0];
		for (int hit = 0; hit <= 9; hit++)
		{
			float hp = HP, coins = Coins;
			Run("drag AcousticGuitar(Clone) -0.2 " + (hit == 0 ? "-0.7" : "0.3") + " 0.1", "drag AcousticGuitar(Clone) -0.2 -1.2 0.1");
			Assert.Equal(hit == 9 ? 50f : 10f, hp - HP);
			Assert.Equal(hit == 9 ? 6f : 2f, Coins - coins);
			if (hit < 9)
				Assert.Equal(hit < 3 ? "AcousticGuitar" : hit < 6 ? "AcousticGuitar2" : "AcousticGuitar3", guitar.GetComponent<tk2dSprite>().CurrentSprite.name);
		}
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
			Assert.True(Mathf.Abs(drone.transform.position.x) > 6f);
			while (package.transform.parent != null)
				EngineHost.Frame();
			Assert.True(Mathf.Abs(package.transform.position.x - x) < 0.25f);
			Run("wait 3");
			Assert.False(drone);
			Assert.False(package);
			Assert.Equal(hp - 10f, HP);
			Assert.Equal(coins + 2f, Coins);
		}
	}

	[Fact]
	public void ArabianKnifeBurstsOnAnythingButAKnife()
	{
		Start("ArabianKnife");
		Func<int> bursts = () => Array.FindAll(All<GameObject>(), go => go.name == "explosionPS(Clone)").Length;
		Run("swipe -1.5 0.5 -0.3 -1", "wait 0.5");
		Assert.Empty(All<ArabianKnifeCollideScript>());
		Assert.Equal(1, bursts());
		GameObject a = WeaponManagerHandler.InstantiateWeapon(GameScene.Weapon(WeaponID.ArabianKnife), new Vector3(-0.7f, 1f, 0f));
		GameObject b = WeaponManagerHandler.InstantiateWeapon(GameScene.Weapon(WeaponID.ArabianKnife), new Vector3(-0.7f, 1f, 0f));
		Run("wait 0.1");
		Assert.True(a && b);
		Run("wait 1");
		Assert.False(a || b);
		Assert.Equal(3, bursts());
	}

	[Fact]
	public void CrowSwoopsThroughTheBossAtMostOnceASecondAndLeavesAfterAttackTotalHits()
	{
		Start("Crow");
		Run("tap 0.5 1");
		CrowWeaponScript crow = All<CrowWeaponScript>()[0];
		float hp = HP, last = -1f, x = crow.transform.position.x, dir = 0f;
		int hits = 0, turns = 0;
		while (crow && Time.time < 60f)
		{
			EngineHost.Frame();
			if (HP != hp)
			{
				Assert.Equal(10f, hp - HP);
				Assert.True(Time.time - last >= 1f && crow.transform.position.y < -0.6f);
				hp = HP;
				last = Time.time;
				hits++;
			}
			if (!crow)
				break;
			float dx = crow.transform.position.x - x;
			x += dx;
			if (dx * dir < 0f && crow.transform.position.y > 0.5f)
				turns++;
			dir = dx != 0f ? dx : dir;
		}
		Assert.False(crow);
		Assert.Equal(5, hits);
		Assert.True(turns >= 8);
	}
}

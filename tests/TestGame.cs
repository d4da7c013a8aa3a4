using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the test classes share: a new game through the host, its commands, and looks into the scene.
public static class TestGame
{
	// A new game on iStage saving under iDir (a fresh temp folder by default).
	public static GameHost Start(StageID iStage, string iDir = null)
	{
		Application.persistentDataPath = iDir ?? Folder();
		return new GameHost(iStage);
	}

	public static string Folder()
	{
		return Path.Combine(Path.GetTempPath(), "GameTests" + Guid.NewGuid());
	}

	// Runs the lines one after another; gives all the host printed.
	public static string Do(GameHost iHost, params string[] iLines)
	{
		return string.Concat(iLines.Select(iHost.Execute));
	}

	public static T[] All<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType<T>();
	}

	public static GameObject[] All(string iName)
	{
		return Array.FindAll(All<GameObject>(), go => go.name == iName);
	}

	public static T Prefab<T>(WeaponID iWeapon) where T : Component
	{
		return GameScene.Weapon(iWeapon).GetComponent<T>();
	}

	// The boss's parts are joined, so a push on one shows in their mean velocity.
	public static Vector3 BossVelocity()
	{
		BodyPart[] parts = GameScene.boss.GetComponentsInChildren<BodyPart>();
		return parts.Aggregate(Vector3.zero, (sum, part) => sum + part.rigidbody.velocity) / parts.Length;
	}

	public static string SpriteOf(Component iC)
	{
		return iC.GetComponent<tk2dSprite>().CurrentSprite.name;
	}
}

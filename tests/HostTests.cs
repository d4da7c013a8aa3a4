/*
 * Two tests run the game through GameHost. In the first, a rocket swipe across the boss must cost
 * exactly one hit of damage, pay one hit of coins and log the HP change. In the second, dragging
 * the head must carry the body along at its joined offset and leave every body part at rest.
 */
using UnityEngine;
using Xunit;

// The start: the host example runs the game; its drag carries the joined boss.
public class HostTests
{
	[Fact]
	public void RocketSwipedAtTheBossHurtsItAndPays()
	{
		GameHost host = TestGame.Start(StageID.Arcade);
		// Seeding after the start fixes only the draws from the swipe onward.
		UnityEngine.Random.seed = 1;
		host.Execute("weapon Rocket");
		WeaponScript rocket = GameScene.Weapon(WeaponID.Rocket).GetComponent<WeaponScript>();
		float hp = GameScene.boss.currentHP, coins = GameModel.instance.coins;
		// The two commands' output is joined, so the HP line is found whichever command logged it.
		string said = host.Execute("swipe -1.5 0 0.2 -1") + host.Execute("wait 1");
		Assert.Equal(hp - rocket.damage[0], GameScene.boss.currentHP);
		Assert.Equal(coins + rocket.coinsPerHit[0], GameModel.instance.coins);
		Assert.Contains("boss HP " + hp + " -> " + GameScene.boss.currentHP, said);
	}

	[Fact]
	public void ADraggedHeadCarriesTheJoinedBossAndItStaysWhereTheFingerStops()
	{
		TestGame.Do(TestGame.Start(StageID.Arcade), "drag head -0.8 -1.2 0.1", "wait 0.5");
		Assert.Equal(-0.8f, GameScene.boss.head.transform.position.x, 0.05f);
		// The body stays 0.42 to the right of the head, within 0.005, so the joint held through
		// the drag.
		Assert.Equal(0.42f, GameScene.boss.body.transform.position.x - GameScene.boss.head.transform.position.x, 0.005f);
		foreach (BodyPart part in TestGame.All<BodyPart>())
			Assert.True(part.rigidbody.velocity.magnitude < 0.01f);
	}
}

using UnityEngine;
using Xunit;

// The start: the host example runs the game (issue 6).
public class HostTests
{
	[Fact]
	public void RocketSwipedAtTheBossHurtsItAndPays()
	{
		GameHost host = TestGame.Start(StageID.Arcade);
		UnityEngine.Random.seed = 1;
		host.Execute("weapon Rocket");
		WeaponScript rocket = GameScene.Weapon(WeaponID.Rocket).GetComponent<WeaponScript>();
		float hp = GameScene.boss.currentHP, coins = GameModel.instance.coins;
		string said = host.Execute("swipe -1.5 0 0.2 -1") + host.Execute("wait 1");
		Assert.Equal(hp - rocket.damage[0], GameScene.boss.currentHP);
		Assert.Equal(coins + rocket.coinsPerHit[0], GameModel.instance.coins);
		Assert.Contains("boss HP " + hp + " -> " + GameScene.boss.currentHP, said);
	}
}

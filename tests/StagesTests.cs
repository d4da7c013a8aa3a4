/*
 * These tests play the stage objects of the Arcade, CandyShop and FastFood stages end to end. Each
 * test builds its stage through Start, drives it with host commands via Run, and checks positions,
 * HP, coins, sprites, objective states and the Scoreboard text. Start seeds Random with 3 after
 * the stage is built, so draws from then on repeat between runs. When a test waits for a condition
 * rather than a fixed time, Until or direct EngineHost.Frame calls step the engine one frame at a
 * time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestGame;

// The stage objects, played through the host's scene and commands.
public class StagesTests
{
	GameHost host;

	void Start(StageID iStage)
	{
		host = TestGame.Start(iStage);
		// Seeding after TestGame.Start leaves draws made during stage setup outside the seed.
		UnityEngine.Random.seed = 3;
	}

	string Run(params string[] iLines)
	{
		return TestGame.Do(host, iLines);
	}

	/// <summary>
	/// If GameObject.Find gives null for a name, the GetComponent call on it throws.
	/// </summary>
	static T Get<T>(string iName) where T : Component { return GameObject.Find(iName).GetComponent<T>(); }
	static ObjectiveState Objective(ObjectiveID iID) { return GameModel.instance.GetObjectiveInfo(iID).objectiveState; }
	static int Saved(StageID iStage, StageSavedVar iVar) { return GameModel.instance.GetStageSavedVar(iStage, iVar); }
	/// <summary>
	/// This reads text rather than committedText, so it sees a score even before Commit is called.
	/// </summary>
	static string Board() { return Get<tk2dTextMesh>("Scoreboard").text; }

	// Runs frames until iDone or iSeconds pass; gives the time it took.
	static float Until(Func<bool> iDone, float iSeconds)
	{
		// The limit counts game time from Time.time, not wall-clock time.
		float start = Time.time;
		// The condition is checked before each frame. If it already holds, no frame runs and 0 is
		// returned; otherwise the result can pass iSeconds by up to one frame.
		while (!iDone() && Time.time - start < iSeconds)
			EngineHost.Frame();
		return Time.time - start;
	}

	[Fact]
	public void ArcadeScoreboardShowsTheSavedScoreUpToMax()
	{
		Start(StageID.Arcade);
		// The board pads the score to six digits, so 150 shows as "000150".
		Assert.Equal("000000", Board());
		Run("send ArcadeStage ArcadeStageScript arcadeUpdateScore 150");
		Assert.Equal("000150", Board());
		// A score of 150 leaves Objective36 showing, and adding 60 to reach 210 completes it.
		Assert.Equal(ObjectiveState.Showing, Objective(ObjectiveID.Objective36));
		Run("send ArcadeStage ArcadeStageScript arcadeUpdateScore 60");
		Assert.Equal(ObjectiveState.Completed, Objective(ObjectiveID.Objective36));
		GameModel.instance.SaveGame();
		Run("stage Arcade");
		Assert.Equal("000210", Board());
		// One add may pass maxScore; after that points are ignored, and a reload still shows the score.
		GameModel.instance.SetStageSavedVar(StageID.Arcade, StageSavedVar.PlaygroundSeasawPartCollect, 999998);
		Run("send ArcadeStage ArcadeStageScript arcadeUpdateScore 5", "send ArcadeStage ArcadeStageScript arcadeUpdateScore 5");
		Assert.Equal("1000003", Board());
		GameModel.instance.SaveGame();
		Run("stage Arcade");
		Assert.Equal("1000003", Board());
	}

	[Fact]
	public void ArcadeBasketballSpawnsOnlyWhileNoneExists()
	{
		Start(StageID.Arcade);
		ArcadeStageScript arcade = (ArcadeStageScript)GameScene.stage;
		// StopAllCoroutines and a fresh runBasketball start the 0.5 s delay now, so the waits
		// below count from here: no ball at 0.4 s, one at 0.6 s.
		arcade.basketballDelaySpawn = 0.5f;
		arcade.StopAllCoroutines();
		arcade.StartCoroutine("runBasketball");
		Run("wait 0.4");
		Assert.Empty(All("Basketball(Clone)"));
		Run("wait 0.2");
		GameObject ball = Assert.Single(All("Basketball(Clone)"));
		Run("wait 1.1");
		Assert.Single(All("Basketball(Clone)"));
		// Once this ball is destroyed, a different ball appears within 0.5 s.
		UnityEngine.Object.Destroy(ball);
		Run("wait 0.5");
		Assert.NotSame(ball, Assert.Single(All("Basketball(Clone)")));
	}

	[Fact]
	public void ArcadePinballHurtsFlipsIntoTheHoopAndTheFourMechanismsCompleteObjective35()
	{
		Start(StageID.Arcade);
		BossScript boss = GameScene.boss;
		Transform flippers = GameObject.Find("Flippers").transform;
		float down = flippers.position.y;
		Run("wait 0.6", "click Mole1");
		Assert.Single(All("Hammer(Clone)"));
		// Flippers still down reach nothing; no coins: the need-cash panel and no game.
		Run("click LeftFlipperButton", "wait 0.5");
		// With no coins the slot shows the funding panel, the boss is untouched and the flippers
		// stay at their lowered height.
		Assert.Contains("funding panel", Run("click PinballCoinSlot", "wait 1"));
		Assert.Equal(100f, boss.currentHP);
		Assert.Equal(down, flippers.position.y);
		GameModel.instance.AddCoins(25f, IncomeType.None);
		Get<ArcadePinballInsertCoinScript>("PinballCoinSlot").useTime = 12f;
		// Two clicks cost only 10 coins (25 -> 15), so the second click while the game runs takes
		// nothing. The flippers rise by 1.
		Run("click PinballCoinSlot", "click PinballCoinSlot", "wait 1");
		Assert.Equal(15f, GameModel.instance.coins);
		Assert.Equal(down + 1f, flippers.position.y, 3);
		Get<ArcadePinballStageObjectScript>("LeftFlipper").chanceToAttachHoop = 0f;
		Run("click LeftFlipperButton", "wait 0.5");
		// With no chance of hooking the hoop, the first flip takes 10 HP, pays 3 coins (15 -> 18)
		// and adds 2 to the board.
		Assert.Equal(new float[] { 90f, 18f }, new float[] { boss.currentHP, GameModel.instance.coins });
		Assert.Equal("000002", Board());
		// Hurting flips 2 to 9 keep the boss; the 10th flies it into the hoop.
		for (int flips = 1, tries = 0; flips < 10 && tries < 30; tries++)
		{
			Assert.Equal(ObjectiveState.Showing, Objective(ObjectiveID.Objective38));
			float hp = boss.currentHP;
			Run("drag head 0.3 -1.2", "click LeftFlipper", "wait 0.45");
			flips += hp > boss.currentHP ? 1 : 0;
		}
		Assert.Equal(ObjectiveState.Showing, Objective(ObjectiveID.Objective35));
		Run("wait 2");
		Vector3 hoop = GameObject.Find("Hoop").transform.position;
		// After 2 s the head sits exactly at the hoop's x and y.
		Assert.Equal(new Vector2(hoop.x, hoop.y), (Vector2)boss.head.transform.position);
		// The whole boss came along: the body is joined to the head where it was.
		Assert.InRange(Vector2.Distance(boss.body.transform.position, hoop), 0.3f, 0.6f);
		Assert.True(boss.head.rigidbody.isKinematic);
		// The 55 coins are the 15 left after the slot, 30 from ten hurting flips at 3 each, and 10
		// more.
		Assert.Equal(15f + 30f + 10f, GameModel.instance.coins);
		Assert.Equal("000030", Board());
		Assert.Equal(ObjectiveState.Completed, Objective(ObjectiveID.Objective38));
		Assert.Equal(ObjectiveState.Completed, Objective(ObjectiveID.Objective35));
		// 2.1 s later the head is dynamic again, so its hold in the hoop ends on a timer.
		Run("wait 2.1");
		Assert.False(boss.head.rigidbody.isKinematic);
		// After useTime the flippers go down and the slot takes a coin again.
		Run("wait 8");
		Assert.Equal(down, flippers.position.y, 3);
		Assert.All(boss.GetComponentsInChildren<BodyPart>(), p => Assert.InRange(p.transform.position.y, GameScene.FLOOR_Y, GameScene.FLOOR_Y + 0.3f));
		Run("click PinballCoinSlot");
		// The slot takes 10 coins again: 55 -> 45.
		Assert.Equal(45f, GameModel.instance.coins);
	}

	[Fact]
	public void ArcadeMolesRiseInTurnTakeOneHammerAndSpeedUp()
	{
		Start(StageID.Arcade);
		// Mole3 is down at the start. After 0.6 s Mole1 is up, and one click makes it unclickable
		// and brings one hammer.
		Assert.Contains("not clickable", Run("click Mole3"));
		Run("wait 0.6", "click Mole1");
		Assert.Contains("not clickable", Run("click Mole1"));
		Assert.Single(All("Hammer(Clone)"));
		ArcadeMoleStageObjectScript mole = Get<ArcadeMoleStageObjectScript>("Mole2");
		List<float> rises = new List<float>();
		// Records the game time each time Mole2 turns clickable, stepping one frame per pass until
		// eight rises are seen.
		for (bool was = mole.canClick; rises.Count < 8; EngineHost.Frame())
		{
			if (mole.canClick && !was)
				rises.Add(Time.time);
			was = mole.canClick;
		}
		// Unsped a cycle takes 4.9 to 9.4 s; the 7th runs at 2.2 times the speed.
		Assert.InRange(rises[1] - rises[0], 4.9f, 9.4f);
		Assert.InRange(rises[7] - rises[6], 2.2f, 4.8f);
		Run("wait 0.6", "send Mole2 ArcadeMoleStageObjectScript setHit");
		// setHit drops the mole to -0.2 local y and makes it unclickable.
		Assert.Equal(-0.2f, mole.mole.transform.localPosition.y);
		Assert.False(mole.canClick);
		// Hit on its way up, it sinks and rises again after the wait.
		Until(() => mole.canClick, 10f);
		Run("send Mole2 ArcadeMoleStageObjectScript setHit");
		Assert.False(mole.canClick);
		// The time returned is compared with the 10 s limit, so reaching the limit counts as a
		// failure.
		Assert.True(Until(() => mole.canClick, 10f) < 10f);
		ArcadeMoleStageObjectScript mole1 = Get<ArcadeMoleStageObjectScript>("Mole1");
		// Once Mole1 is down, prepareToDestroy keeps it from rising again for the next 8 s.
		Until(() => !mole1.canClick, 10f);
		Run("send Mole1 ArcadeMoleStageObjectScript prepareToDestroy");
		Until(() => mole1.canClick, 8f);
		Assert.False(mole1.canClick);
		// endGame removes Mole3 between 1.9 s and 2.1 s later.
		Run("send Mole3 ArcadeMoleStageObjectScript endGame", "wait 1.9");
		Assert.NotNull(GameObject.Find("Mole3"));
		Run("wait 0.2");
		Assert.Null(GameObject.Find("Mole3"));
	}

	[Fact]
	public void CandyShopCeilingButtonRainsFifteenCandiesThenCoolsDown()
	{
		Start(StageID.CandyShop);
		Renderer button = Get<Renderer>("CeilingButton");
		// The button's renderer is off while the button is ready and on during the cooldown.
		Assert.False(button.enabled);
		Run("click CeilingButton", "wait 3.1");
		GameObject[] candies = All("Candy(Clone)");
		Assert.Equal(15, candies.Length);
		Assert.True(button.enabled);
		// Candies are counted in four columns, x within 0.01 of -1.5, -0.5, 0.5 and 1.5: 4 + 4 + 4
		// + 3 = 15.
		Assert.Equal(new int[] { 4, 4, 4, 3 }, Array.ConvertAll(new float[] { -1.5f, -0.5f, 0.5f, 1.5f }, x => Array.FindAll(candies, c => Mathf.Abs(c.transform.position.x - x) < 0.01f).Length));
		// A click during the cooldown drops nothing. Once the cooldown ends, the third click adds
		// 15 to the 15 still lying there.
		Run("click CeilingButton", "wait 3");
		Assert.Equal(15, All("Candy(Clone)").Length);
		Run("wait 4");
		Assert.False(button.enabled);
		Run("click CeilingButton", "wait 3.1");
		Assert.Equal(30, All("Candy(Clone)").Length);
	}

	// Brings the candy weapon down on the boss's head at iSpeed, from clear of it.
	void Throw(Rigidbody iBody, float iSpeed)
	{
		// Moving the body well clear and running one frame at rest takes it out of any contact, so
		// the drop below starts a new hit.
		iBody.transform.position = new Vector3(-1.5f, 0f, -0.5f);
		iBody.velocity = Vector3.zero;
		EngineHost.Frame();
		// The body is placed just above the head and thrown straight down, and 0.3 s lets the hit
		// happen.
		iBody.transform.position = new Vector3(-0.2f, -0.6f, -0.5f);
		iBody.velocity = Vector3.down * iSpeed;
		Run("wait 0.3");
	}

	[Fact]
	public void CandyShopBackgroundCandiesGiveACandyWeaponThatBreaksAfter2500OfHardHits()
	{
		Start(StageID.CandyShop);
		Renderer bg = Get<Renderer>("BackgroundCandies");
		// Two clicks give a single candy weapon, and the background candies hide while it exists.
		Run("click BackgroundCandies", "click BackgroundCandies");
		Rigidbody candy = Assert.Single(All<CandyShopCandyWeaponScript>()).rigidbody;
		Assert.False(bg.enabled);
		// Eight drops at speed 0 leave the weapon whole, and HP is read only after them.
		for (int i = 0; i < 8; i++)
			Throw(candy, 0f);
		float hp = GameScene.boss.currentHP;
		// A hard hit wears 20.2^2 = 408 off: six leave it whole, the seventh breaks it.
		for (int i = 0; i < 6; i++)
			Throw(candy, 20f);
		// Each hard hit costs the boss 10 HP, so six hits cost 60.
		Assert.Equal(hp - 60f, GameScene.boss.currentHP);
		// A destroyed Unity object tests false, which is how the break is detected.
		Assert.True(candy);
		Throw(candy, 20f);
		Assert.False(candy);
		// Once the weapon is gone the background candies show again and give a new weapon.
		Assert.True(bg.enabled);
		Run("click BackgroundCandies");
		Assert.Single(All<CandyShopCandyWeaponScript>());
	}

	[Fact]
	public void CandyShopGumballMachineEjectsAColouredGumballWhoseRemainsMatch()
	{
		Start(StageID.CandyShop);
		tk2dSprite spinner = Get<tk2dSprite>("Spinner");
		// The spinner shows frame 1 at 0.1 s, frame 2 at 0.4 s and frame 0 at 0.7 s, and after
		// that a single gumball exists.
		Run("click GumballMachine", "click GumballMachine", "wait 0.1");
		Assert.Equal("CandyShopSpinner1", spinner.CurrentSprite.name);
		Run("wait 0.3");
		Assert.Equal("CandyShopSpinner2", spinner.CurrentSprite.name);
		Run("wait 0.3");
		Assert.Equal("CandyShopSpinner0", spinner.CurrentSprite.name);
		tk2dSprite gumball = Assert.Single(All<CandyShopGumballWeaponScript>()).GetComponent<tk2dSprite>();
		Color colour = gumball.color;
		Assert.NotEqual(Color.white, colour);
		// The test waits up to 2 s for the gumball to be destroyed, and it takes 10 HP from the
		// boss.
		Until(() => !gumball, 2f);
		Assert.Equal(90f, GameScene.boss.currentHP);
		GameObject remain = Assert.Single(All("GumballRemain(Clone)"));
		// The remains are parented to a body part and keep the gumball's colour.
		Assert.NotNull(remain.transform.parent.GetComponent<BodyPart>());
		Assert.Equal(colour, remain.GetComponent<tk2dSprite>().color);
	}

	[Fact]
	public void CandyShopSatoRisesWithPhysicsFloatsItsHeadAndSinksBackReset()
	{
		Start(StageID.CandyShop);
		CandyShopSatoScript sato = GameScene.stage.GetComponent<CandyShopStageScript>().theSato;
		GameObject head = sato.headGO;
		Vector3 headPos = head.transform.localPosition;
		// At 0.5 s the Sato is still rising with a kinematic head. At 1.5 s it is in place with
		// its colliders on and physics live.
		Run("send Sato CandyShopSatoScript ShowSato", "wait 0.5");
		Assert.True(head.rigidbody.isKinematic);
		Run("wait 1");
		Assert.Equal(sato.inPosition, sato.transform.localPosition);
		Assert.True(head.collider.enabled && sato.bodyGO.collider.enabled);
		Assert.False(head.rigidbody.isKinematic || sato.bodyGO.rigidbody.isKinematic);
		// The head floats up, grinning once it moves fast, and is happy again when the roof stops it.
		Until(() => head.rigidbody.velocity.sqrMagnitude > 0.6f, 6f);
		EngineHost.Frame();
		Assert.Equal("Expression_Ehehe_0", SpriteOf(head.transform));
		Until(() => head.rigidbody.velocity.sqrMagnitude < 0.6f, 3f);
		EngineHost.Frame();
		Assert.Equal("Expression_Happy_0", SpriteOf(head.transform));
		// The head ends above y 1.
		Assert.True(head.transform.position.y > 1f);
		// Hiding takes 2 s and returns the head to its starting local position, with its collider
		// off and kinematic.
		Run("send Sato CandyShopSatoScript HideSato", "wait 2");
		Assert.Equal(sato.hiddenPosition, sato.transform.localPosition);
		Assert.Equal(headPos, head.transform.localPosition);
		Assert.False(head.collider.enabled);
		Assert.True(head.rigidbody.isKinematic);
	}

	[Fact]
	public void FastFoodDeepFryerFriesAPartHeldInForASecond()
	{
		Start(StageID.FastFood);
		BossScript boss = GameScene.boss;
		// The head goes into the fryer for 0.6 s, comes out, and goes in again: the boss is not
		// fried yet and the fry is logged as cancelled.
		string said = Run("drag head -1.5 -1.1 0.6", "drag head 0 -1", "drag head -1.5 -1.1 0.6");
		Assert.Contains("cancelling boss fry", said);
		Assert.Equal(100f, boss.currentHP);
		// A part let go inside keeps its time: a little more fries the boss.
		Run("drag head -1.5 -1.1 0.45");
		Assert.True(boss.head.rigidbody.isKinematic);
		Assert.Equal(GameObject.Find("BossHold").transform.position, boss.transform.position);
		Assert.Equal(Vector3.one * 0.8f, boss.transform.localScale);
		Assert.Equal(ObjectiveState.Completed, Objective(ObjectiveID.Objective13));
		Run("wait 1.1");
		// Frying takes 75 HP (100 -> 25), pays 15 coins and tints the head (1, 0.5, 0.5). It then
		// releases the head, with smoke on the body.
		Assert.Equal(new float[] { 25f, 15f }, new float[] { boss.currentHP, GameModel.instance.coins });
		Assert.Equal(new Color(1f, 0.5f, 0.5f, 1f), boss.head.GetComponent<tk2dSprite>().color);
		Assert.False(boss.head.rigidbody.isKinematic);
		Assert.NotNull(boss.body.transform.Find("bossButtSmokePrefab(Clone)"));
		Run("wait 2.5");
		// 2.5 s later the boss is back to full size.
		Assert.Equal(Vector3.one, boss.transform.localScale);
		// Spun out, the boss stays in the room.
		foreach (BodyPart part in boss.GetComponentsInChildren<BodyPart>())
			Assert.True(Mathf.Abs(part.transform.position.x) < 2.2f && part.transform.position.y > GameScene.FLOOR_Y - 0.1f, part.name);
	}

	[Fact]
	public void FastFoodDisplayCaseCracksEveryFifthDetonationAndFreesTheWeaponPart()
	{
		Start(StageID.FastFood);
		FastFoodDisplayCaseScript glass = Get<FastFoodDisplayCaseScript>("DisplayCase");
		GameObject part = GameObject.Find("WeaponPart");
		Run("weapon Rocket");
		string[] sprites = new string[15];
		for (int i = 0; i < 15; i++)
		{
			// Each pass swipes a rocket across y 0.6 and records the glass sprite after 0.6 s.
			Run("swipe 0 0.6 1.6 0.6", "wait 0.6");
			sprites[i] = SpriteOf(glass);
		}
		// A crack comes on every fifth detonation. The 4th leaves the glass whole, the 5th, 10th
		// and 15th move it to stages 1, 2 and 3, and after the 14th it is still at stage 2.
		Assert.Equal(new string[] { "StageFastFoodGlass", "StageFastFoodGlass1", "StageFastFoodGlass2", "StageFastFoodGlass3" }, new string[] { sprites[3], sprites[4], sprites[9], sprites[14] });
		Assert.Equal("StageFastFoodGlass2", sprites[13]);
		// A click on the freed part takes it and saves 1 under HallwayWeaponPart. Objective23
		// keeps showing on this stage.
		Run("click WeaponPart");
		Assert.False(part.activeSelf);
		Assert.Equal(1, Saved(StageID.FastFood, StageSavedVar.HallwayWeaponPart));
		Assert.Equal(ObjectiveState.Showing, Objective(ObjectiveID.Objective23));
		// Only the hallway glass completes objective 23.
		Run("stage FastFood");
		// After a reload the taken part cannot be clicked again.
		Assert.Contains("not clickable", Run("click WeaponPart"));
		// Renamed to the hallway glass, fifteen direct detonations complete Objective23.
		Get<FastFoodDisplayCaseScript>("DisplayCase").spriteName = "StageHallwayMidWallDecoGlass";
		for (int i = 0; i < 15; i++)
			Run("send DisplayCase FastFoodDisplayCaseDetonaterScript DetonateNow");
		Assert.Equal(ObjectiveState.Completed, Objective(ObjectiveID.Objective23));
	}

	[Fact]
	public void FastFoodMenuCoinFansThreeFoodsThatFattenTheBoss()
	{
		Start(StageID.FastFood);
		BossScript boss = GameScene.boss;
		Assert.Contains("funding panel", Run("click MenuCoin"));
		Assert.Empty(All<FastFoodFoodWeaponScript>());
		GameModel.instance.AddCoins(15f, IncomeType.None);
		// With 15 coins a click costs 10 and fans out three foods: one to the left, one straight
		// up and one to the right, all rising faster than 1.
		Run("click MenuCoin");
		Assert.Equal(5f, GameModel.instance.coins);
		FastFoodFoodWeaponScript[] food = All<FastFoodFoodWeaponScript>();
		Assert.Equal(3, food.Length);
		float[] xs = Array.ConvertAll(food, f => f.rigidbody.velocity.x);
		Array.Sort(xs);
		Assert.True(xs[0] < -0.5f && Mathf.Abs(xs[1]) < 0.01f && xs[2] > 0.5f);
		Assert.All(food, f => Assert.True(f.rigidbody.velocity.y > 1f));
		Vector3 slim = boss.body.transform.localScale;
		// The test waits up to 3 s for the body's scale to change. It then checks that the body
		// grew wider while the boss chews and loses no HP.
		Until(() => boss.body.transform.localScale != slim, 3f);
		Assert.True(boss.body.transform.localScale.x > slim.x);
		Assert.Equal("Expression_Chewing_0", SpriteOf(boss.head));
		Assert.Equal(100f, boss.currentHP);
	}

	[Fact]
	public void FastFoodMouseTileOpensThenReleasesAShownMouseAtTheBoss()
	{
		Start(StageID.FastFood);
		FastFoodMouseTileScript tile = Get<FastFoodMouseTileScript>("MouseTile");
		StageObjectScript part = Get<StageObjectScript>("TileWeaponPart");
		Assert.False(part.canClick);
		// It takes two clicks to open the tile, and only then can the tile's part be clicked.
		Run("click MouseTile", "click MouseTile");
		Assert.True(tile.openTile.renderer.enabled && !tile.closeTile.renderer.enabled);
		Assert.True(part.canClick && part.collider.enabled);
		Assert.Empty(All("FastFoodMouse(Clone)"));
		// A mouse shows in the tile 7 to 13 s after opening, and Objective21 is still hidden.
		Assert.InRange(Until(() => tile.mouseInTile.renderer.enabled, 14f), 7f, 13f);
		Assert.Equal(ObjectiveState.Hidden, Objective(ObjectiveID.Objective21));
		// A click then releases one mouse, empties the tile, blocks further clicks, completes
		// Objective19 and shows Objective21. Within 2 s the mouse hurts the boss.
		Run("click MouseTile");
		Assert.Single(All("FastFoodMouse(Clone)"));
		Assert.False(tile.mouseInTile.renderer.enabled);
		Assert.Contains("not clickable", Run("click MouseTile"));
		Assert.Equal(ObjectiveState.Completed, Objective(ObjectiveID.Objective19));
		Assert.Equal(ObjectiveState.Showing, Objective(ObjectiveID.Objective21));
		Run("wait 2");
		Assert.True(GameScene.boss.currentHP < 100f);
	}

	[Fact]
	public void FastFoodIceCubeHurtsWithACooldownThenSpinsTheBossAfterTheFloor()
	{
		Start(StageID.FastFood);
		BossScript boss = GameScene.boss;
		// The body's resting height, used to measure the lift from the spin.
		float lay = boss.body.transform.position.y;
		Run("weapon FastFoodIceCube", "swipe -0.1 0 -0.05 -1");
		FastFoodIceCubeWeaponScript cube = UnityEngine.Object.FindObjectOfType<FastFoodIceCubeWeaponScript>();
		// Through head and body on the way down: one hurt, the second part falls in the cooldown.
		Until(() => cube.transform.position.y < GameScene.FLOOR_Y + 0.15f, 1f);
		Assert.Equal(90f, boss.currentHP);
		Assert.Equal(ObjectiveState.Showing, Objective(ObjectiveID.Objective15));
		// A second hurt, to 80, comes within 2 s and completes Objective15.
		Until(() => boss.currentHP < 90f, 2f);
		Assert.Equal(80f, boss.currentHP);
		Assert.Equal(ObjectiveState.Completed, Objective(ObjectiveID.Objective15));
		float top = lay;
		// Tracks the body's highest point over 16 frames: it must rise at least 0.3 above rest.
		// The cube must also be squashed below 0.9 in y.
		for (int frame = 0; frame < 16; frame++, top = Mathf.Max(top, boss.body.transform.position.y))
			EngineHost.Frame();
		Assert.True(top - lay >= 0.3f);
		Assert.True(cube.transform.localScale.y < 0.9f);
		Run("wait 0.4");
		// 0.4 s later the cube has been destroyed.
		Assert.False(cube);
	}
}

/*
 * These tests drive the ad, free-reward and daily-reward features end to end. Each test calls
 * Start for a fresh Arcade game and sends text commands through Do. It then checks the log text
 * those commands return and the player info, server vars and model counters. Kill and Local build
 * shared inputs: a boss death from one hit followed by a 3.1 s wait, and a local timestamp a given
 * number of days ahead. Tests write to Vars and Info directly to force timing and payment cases.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

// The ads through the host's scene and commands.
public class AdsTests
{
	/// <summary>
	/// Start sets this host and every Do goes to it. The start-up reward test swaps in a new
	/// GameHost after saving.
	/// </summary>
	GameHost host;
	static PlayerInfo Info { get { return GameModel.instance.playerInfo; } }
	static ServerVars Vars { get { return GameModel.instance.serverVars; } }

	// A fresh save folder and scene; iQuiet leaves out the download prompt.
	void Start(bool iQuiet = true)
	{
		// A fixed seed makes Random's draws repeat from run to run, such as the kill count before
		// the rate prompt.
		UnityEngine.Random.seed = 7;
		host = TestGame.Start(StageID.Arcade);
		// The download-prompt test sees the prompt only in sessions 1 and 2, so starting with a
		// count of 2 keeps it out here.
		if (iQuiet)
			Info.battleRunAdCount = 2;
	}

	string Do(params string[] iLines)
	{
		return TestGame.Do(host, iLines);
	}

	// The killing hit, then the death ads' wait and the revival.
	string Kill()
	{
		BossScript boss = GameScene.boss;
		// Damage equal to currentHP takes the boss straight to zero with one hit.
		boss.AttackBoss(boss.currentHP, 0f, WoundID.None, WeaponID.Piano, boss.head);
		return Do("wait 3.1");
	}

	static string Local(double iDays)
	{
		// This is local clock time with no zone marker. For example, 5.5 days ahead shows as "Only
		// 5 days left" in the promotion test.
		return DateTime.Now.AddDays(iDays).ToString("yyyy-MM-ddTHH:mm:ss");
	}

	[Fact]
	public void FreeCoinTasksRotateOpenTheirLinkRewardAfterTheWaitAndTheGamesTaskPlaysAVideo()
	{
		Start();
		string said = Do("wait 4.5", "store", "click clickArea#12");
		Assert.Contains("panel: Free Coins | Like our Facebook page and get 100 coins", said);
		// The noButton skips a task, moving from the facebook task to the twitter one, which
		// becomes currentFreeCoinsTaskType.
		Assert.Contains("Follow us on Twitter", Do("click noButton"));
		Assert.Equal(FreeCoinsTaskType.twitter, Info.currentFreeCoinsTaskType);
		// Back too soon: the link opens but nothing is rewarded.
		Vars.secondsToRewardFreeCoinTask = 1000f;
		said = Do("click okButton", "wait 1.2");
		Assert.Contains("link: http://twitter.com/evtazo", said);
		Assert.DoesNotContain("Congratulations", said);
		Assert.Equal(1, Info.freeCoinTaskLeft[(int)FreeCoinsTaskType.twitter]);
		Assert.False(Info.needToRewardFreeCoinTaskOnStartUp);
		// With no wait required, the next return within 1.2 s is rewarded.
		Vars.secondsToRewardFreeCoinTask = 0f;
		Do("click clickArea#12", "click okButton");
		// The pending task is saved before the link opens.
		Assert.Contains("\"needToRewardFreeCoinTaskOnStartUp\":true", File.ReadAllText(GameModel.GetSaveFilePath()));
		said = Do("wait 1.2");
		Assert.Contains("panel: Congratulations! | You got  100 coins! [OK]", said);
		// Coins stay at 0 while the panel is up, and the 100 are added only when its OK is
		// pressed.
		Assert.Equal(0f, GameModel.instance.coins);
		Assert.Equal(0, Info.freeCoinTaskLeft[(int)FreeCoinsTaskType.twitter]);
		Assert.Contains("coins 0 -> 100", Do("click okButton"));
		// Twitter is used up, so the button goes on to the website; skipping it reaches the games task.
		Assert.Contains("Check out our webiste", Do("click clickArea#12"));
		said = Do("click noButton");
		// The games task plays a video and credits the 100 coins at once, without waiting for OK.
		Assert.Contains("HeyZap:default-show", said);
		Assert.Contains("coins 100 -> 200", said);
		Assert.Contains("panel: Congratulations! | You got 100 coins! [OK]", said);
		Assert.Equal(1, Info.coinVideoCount);
		// checkOutVideos has no task: the next press wraps round to Facebook.
		Assert.Contains("Like our Facebook page", Do("click okButton", "click clickArea#12"));
		Assert.Equal(FreeCoinsTaskType.facebook, Info.currentFreeCoinsTaskType);
	}

	[Fact]
	public void AFreeCoinTaskLeftOpenWhenTheGameClosedIsRewardedOnStartUp()
	{
		Start();
		Info.currentFreeCoinsTaskType = FreeCoinsTaskType.twitter;
		Info.needToRewardFreeCoinTaskOnStartUp = true;
		GameModel.instance.SaveGame();
		// After SaveGame, a new GameHost starts from the saved state, so the pending twitter task
		// is found and paid at start-up.
		host = new GameHost(StageID.Arcade);
		Assert.Contains("coins 0 -> 100", Do("status", "click okButton"));
		Assert.Equal(0, Info.freeCoinTaskLeft[(int)FreeCoinsTaskType.twitter]);
		Assert.False(Info.needToRewardFreeCoinTaskOnStartUp);
	}

	[Fact]
	public void FreeDiamondVideosGrantDiamondsFiveInTenMinutesThenAlertAndCountDown()
	{
		Start();
		// Pressed before the ad network is up: the video plays once the ads are fetched.
		Assert.DoesNotContain("diamonds 0 ->", Do("store", "click clickArea#13"));
		// Each diamond video pays 2. This first video and the four in the loop make five videos
		// and 10 diamonds.
		Assert.Contains("diamonds 0 -> 2", Do("wait 4.5"));
		for (int i = 1; i < 5; i++)
			Assert.Contains("panel: Congratulations! | You got 2 diamonds! [OK]", Do("click clickArea#13"));
		Assert.Equal(10f, GameModel.instance.diamonds);
		string said = Do("click clickArea#13", "wait 1.1");
		Assert.Contains("No more videos for now", said);
		Assert.Equal(10f, GameModel.instance.diamonds);
		BankMenuItemScript item = UnityEngine.Object.FindObjectOfType<HUD>().bankItems[13];
		// The price's second line ends in a countdown between 09:40 and 09:59, just under ten
		// minutes left.
		Assert.Matches(@"\n.+ 09:[45]\d$", item.itemPrice.Text);
		// Ten minutes after the first video the count starts again.
		Info.diamondVideoStarTime = DateTime.UtcNow.AddMinutes(-10.1);
		Do("wait 1");
		Assert.True(GameModel.instance.adsHandler.CanWatchDiamondVideo());
		Assert.Contains("diamonds 10 -> 12", Do("click clickArea#13"));
	}

	[Fact]
	public void BossDeathAdsFollowTheKillThresholdPaymentAndHacking()
	{
		Start();
		Vars.bossDeathShowGHMessagePercentage = 1f;
		string said = Kill();
		int kills = 1;
		// Below the threshold: no ad, and no Kiip moment on Android.
		Assert.DoesNotContain("int:default-show", said);
		Assert.DoesNotContain("panel:", said);
		// The loop kills until the rate prompt shows, capped at five so that a missing prompt
		// fails InRange instead of looping forever.
		while (!said.Contains("panel: Rate This Game") && kills < 5)
		{
			said = Kill();
			kills++;
		}
		Assert.InRange(kills, 2, 4);
		// The rate prompt takes the threshold's death; its OK opens the store page.
		Assert.DoesNotContain("int:default-show", said);
		Assert.Contains("link: market://details?id=", Do("click okButton"));
		// The prompt's OK also clears needToPromptRate, so the next kill gets the interstitial
		// instead.
		Assert.False(Info.needToPromptRate);
		Assert.Contains("int:default-show", Kill());
		// A purchase total of 0.99 is enough to stop death interstitials.
		Info.totalIAPBought = 0.99f;
		Assert.DoesNotContain("int:default-show", Kill());
		// A hacker gets an interstitial even after paying, then none for 120 s.
		GameModel.instance.coins = 2e8f;
		Assert.Contains("int:default-show", Kill());
		// Kill waits only 3.1 s, well inside the 120 s pause, so this death gets no interstitial.
		Assert.DoesNotContain("int:default-show", Kill());
	}

	[Fact]
	public void KiipMomentAndKiipContentGiveDiamondsOnIPhone()
	{
		string platform = GameModel.platform;
		// GameModel.platform is static and outlives the test. The finally block resets the engine
		// host and restores the old value even when an assertion fails.
		GameModel.platform = "IPhone";
		try
		{
			Start();
			// On IPhone the very first kill gives a diamond panel, whereas in the boss death test
			// the first kill shows no panel.
			Assert.Contains("panel: Congratulations! | You got 1 diamond! [OK]", Kill());
			Assert.Equal(1f, GameModel.instance.diamonds);
			// KiipRewardHandler is called with 3, which adds 3 to the 1 diamond from the moment: 1
			// -> 4.
			Assert.Contains("diamonds 1 -> 4", Do("click okButton", "send GameModel AdsHandler KiipRewardHandler 3"));
			// A paying player gets no Kiip moment.
			Info.totalIAPBought = 1f;
			Assert.DoesNotContain("diamond", Kill());
		}
		finally
		{
			EngineHost.Reset();
			GameModel.platform = platform;
		}
	}

	[Fact]
	public void DailyRewardSetsTheFreeContinueOnANewCalendarDayAndResetsAFutureDate()
	{
		Start();
		Assert.Equal(1, Info.freePirateContinueLeft);
		DateTime today = DateTime.UtcNow.Date;
		// The three times are measured against today's UTC midnight: one minute before it, one
		// second after it, and a year ahead.
		DateTime[] last = { today.AddMinutes(-1), today.AddSeconds(1), today.AddYears(1) };
		int[] left = { 1, 0, 0 };
		for (int i = 0; i < last.Length; i++)
		{
			Info.lastDailyRewardReceivedTime = last[i];
			// Zeroing the continue each round means a 1 afterwards can only come from the daily
			// reward on the stage reload.
			Info.freePirateContinueLeft = 0;
			GameModel.instance.SaveGame();
			Do("stage Arcade");
			Assert.Equal(left[i], Info.freePirateContinueLeft);
			// The case dated after midnight keeps its exact time. The other two are reset to
			// today's date, which undoes the year ahead for the future case.
			Assert.Equal(i == 1 ? last[i] : today, i == 1 ? Info.lastDailyRewardReceivedTime : Info.lastDailyRewardReceivedTime.Date);
		}
		// With isFirstDayPlaying set, a reward dated three days back still gives no free continue
		// when CheckDailyReward is called directly.
		Info.isFirstDayPlaying = true;
		Info.lastDailyRewardReceivedTime = today.AddDays(-3);
		GameModel.instance.adsHandler.CheckDailyReward();
		Assert.Equal(0, Info.freePirateContinueLeft);
	}

	[Fact]
	public void PromotionPackagePanelGrantsCoinsDiamondsAndHearts()
	{
		Start();
		string said = Do("send GameModel AdsHandler RewardPromotionPackage 500 20 3 " + Local(5.5));
		Assert.Contains("panel: Special Gift!\n(Only 5 days left) | 500 coins, 20 diamonds,\n and 3 hearts!!", said);
		said = Do("click okButton");
		Assert.Contains("coins 0 -> 500", said);
		Assert.Contains("diamonds 0 -> 20", said);
		Assert.Equal(3, GameModel.instance.hearts);
		// Closing the panel grants too; the last day shows its own title.
		Assert.Contains("(Last day!)", Do("send GameModel AdsHandler RewardPromotionPackage 0 0 2 " + Local(1.25)));
		Do("click closeButton");
		Assert.Equal(5, GameModel.instance.hearts);
		Assert.Equal(500f, GameModel.instance.coins);
	}

	[Fact]
	public void CheckingOutGamesRewardsCoinsOrDiamondsThenSaysComeBackTomorrow()
	{
		Start();
		// The second request comes 2 s after the first. By 5.9 s after the first request (3.9 s
		// after the second), no reward panel has shown.
		string said = Do("send GameModel AdsHandler RewardFreeCoinForCheckingOutGames", "wait 2", "send GameModel AdsHandler RewardFreeCoinForCheckingOutGames", "wait 3.9");
		Assert.DoesNotContain("Congratulations", said);
		said = Do("wait 0.2");
		// 0.2 s later exactly one panel is up, so the two requests yield a single reward.
		Assert.Single(All<PanelScript>());
		Assert.Contains("Thanks for checking out our games! Here are 100 coins!", said);
		Assert.Contains("coins 0 -> 100", Do("click okButton"));
		// A third request on the same day gets the come-back-tomorrow panel, and coins stay at
		// 100.
		said = Do("send GameModel AdsHandler RewardFreeCoinForCheckingOutGames", "wait 4.1");
		Assert.Contains("panel: Come back tomorrow! | No more free coins today", said);
		Assert.Equal(100f, GameModel.instance.coins);
		// Diamonds: only the panel's OK grants them.
		Info.freeDiamondsTaskLeft = 2;
		// Closing grants no diamonds, yet freeDiamondsTaskLeft falls from 2 to 0 over the two
		// panels, so the closed panel still used up a task.
		Do("send GameModel AdsHandler RewardFreeDiamondForCheckingOutGames", "wait 4.1", "click closeButton");
		Assert.Equal(0f, GameModel.instance.diamonds);
		said = Do("send GameModel AdsHandler RewardFreeDiamondForCheckingOutGames", "wait 4.1", "click okButton");
		Assert.Contains("diamonds 0 -> 2", said);
		Assert.Equal(0, Info.freeDiamondsTaskLeft);
	}

	[Fact]
	public void DownloadPromptShowsAtTheStartOfTheFirstTwoSessionsOnly()
	{
		Start(false);
		for (int session = 1; session <= 3; session++)
		{
			// In each session nothing shows by 0.9 s. By 1.1 s the prompt has appeared in sessions
			// 1 and 2 but not in session 3.
			string said = Do("wait 0.9");
			Assert.DoesNotContain("New Game!", said);
			said = Do("wait 0.2");
			Assert.Equal(session <= 2, said.Contains("panel: New Game! | Try our new game Battle Run"));
			if (session <= 2)
				Assert.Contains("link: YOUR_BATTLE_RUN_GAME_URL", Do("click okButton"));
			Do("stage Arcade");
		}
	}
}

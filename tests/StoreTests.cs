/*
 * Drives the game's store, funding panel, purchases and analytics through a GameHost: each test
 * builds a fresh Arcade game with Start, sends text commands with Do and checks the printed output
 * alongside live scene objects reached through the Hud, Panel and IAP accessors. A purchase click
 * prints "unpaid" unless GoogleIAB or AmazonIAP was told to approve the next purchase just before
 * it. Receipt verification uses a loopback ReceiptServer whose URL is written into the game's
 * server handler. Static state that outlives a test (the purchase event subscription, the server,
 * the Amazon flag) is undone in finally blocks.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using Xunit;
using static TestGame;

// The store, the funding panel, purchases on both stores and the analytics overloads, through the host.
public class StoreTests
{
	/// <summary>
	/// Replaced by every call to Start, so a second Start inside one test leaves the first game
	/// behind.
	/// </summary>
	GameHost host;

	// A new game on the Arcade stage saving under iDir (a fresh temp folder by default).
	void Start(string iDir = null)
	{
		host = TestGame.Start(StageID.Arcade, iDir);
	}

	/// <summary>
	/// Returns the concatenated output of all the lines, so one assertion can check a whole
	/// sequence.
	/// </summary>
	string Do(params string[] iLines)
	{
		return TestGame.Do(host, iLines);
	}

	// Runs frames after iSaid until iText is printed: a receipt check waits on the loopback server in real time.
	string WaitFor(string iText, string iSaid = "")
	{
		// Starts from the output already printed by the triggering command, so text that is
		// already there ends the wait at once.
		string said = iSaid;
		// Bounded by ten seconds of wall clock; each pass runs 0.02 game seconds, then sleeps 5
		// ms. On timeout it returns everything gathered, so the caller's assertion fails with the
		// full output.
		for (DateTime end = DateTime.Now.AddSeconds(10); !said.Contains(iText) && DateTime.Now < end; Thread.Sleep(5))
			said += Do("wait 0.02");
		return said;
	}

	/// <summary>
	/// Each of these is looked up again on every use; Panel is null once the funding panel has
	/// closed.
	/// </summary>
	static IAPHandler IAP { get { return GameModel.instance.iAPHandler; } }
	static HUD Hud { get { return GameObject.Find("HUD").GetComponent<HUD>(); } }
	static FundingPanelScript Panel { get { return UnityEngine.Object.FindObjectOfType<FundingPanelScript>(); } }

	// The store hands the game the same purchase again (a replayed receipt).
	static void Replay(string[] iPurchase)
	{
		// Invokes the non-public static handler by reflection. Through array covariance, the
		// two-element string array becomes Invoke's argument list (data, signature).
		typeof(GoogleIABManager).GetMethod("PurchaseCompleteAwaitingVerification", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, iPurchase);
	}

	[Fact]
	public void BankItemsShowPricesRewardsAndCountdownsAndTapsCallTheirHandlers()
	{
		Start();
		Do("store");
		var items = Hud.bankItems;
		// Items 0 to 11 are the paid packs that match IAPItem values; items 12 and 13 are the
		// video offers checked separately.
		for (int i = 0; i < 12; i++)
		{
			Assert.Equal(IAP.GetIAPFormattedPrice((IAPItem)i), items[i].itemPrice.Text);
			Assert.Equal(IAP.GetIAPRewardAmount((IAPItem)i).ToString(), items[i].itemReward.Text);
		}
		Assert.Equal("$4.99 6000 $9.99 140 Free Offer", string.Join(" ", items[2].itemPrice.Text, items[2].itemReward.Text, items[9].itemPrice.Text, items[9].itemReward.Text, items[12].itemPrice.Text, items[13].itemPrice.Text));
		// clickArea#N taps bank item N; item 0 starts a store purchase of the first coin pack.
		Assert.Contains("purchasing:com.gartatro.kicktheboss2android.coins1", Do("click clickArea#0"));
		Assert.Contains("panel: Free Coins", Do("click clickArea#12"));
		Assert.Contains("Show video!", Do("click clickArea#13"));
		// Capped videos: the label gets the time until the ten-minute window ends.
		PlayerInfo player = GameModel.instance.playerInfo;
		// Both counters sit at the cap, so each label switches to a countdown.
		player.coinVideoCount = player.diamondVideoCount = 5;
		// 7.5 minutes into a ten-minute window leaves 02:30; after the one-second wait the label
		// reads 02:29, hence the "02:2" prefix.
		player.coinVideoStarTime = player.diamondVideoStarTime = DateTime.UtcNow.AddMinutes(-7.5);
		Do("wait 1");
		Assert.StartsWith("Free\nNext in 02:2", items[12].itemPrice.Text);
		Assert.StartsWith("Offer\nNext in 02:2", items[13].itemPrice.Text);
	}

	[Fact]
	public void DuringAPromotionTheBankShowsTheBonusAndTheHotIconPulses()
	{
		Start();
		string said = Do("store");
		Assert.Contains("Coins1: $0.99 for 1000 (", said);
		Assert.Contains("Coins6: $49.99 for 90000, hot (", said);
		Assert.Contains("Diamonds6: $49.99 for 900, hot (", said);
		// Only item 5 carries the hot icon in this game; item 4 is checked to have none.
		Assert.Null(Hud.bankItems[4].transform.Find("HotIcon(Clone)"));
		Transform icon = Hud.bankItems[5].transform.Find("HotIcon(Clone)");
		Assert.Equal(new Vector3(-0.19f, -0.08f, -0.05f), icon.localPosition);
		// Tracks the icon's scale over 60 frames to show it swells above 1 and shrinks below 1.
		float min = 1, max = 1;
		for (int i = 0; i < 60; i++)
		{
			EngineHost.Frame();
			min = Math.Min(min, icon.localScale.x);
			max = Math.Max(max, icon.localScale.x);
		}
		Assert.InRange(max, 1.08f, 1.1f);
		Assert.InRange(min, 0.93f, 0.95f);
		// Opening and closing the funding panel puts the promotion in effect: the next store
		// listing shows doubled amounts with the old ones crossed out.
		Do("send Boss BossScript PlayNeedCashAction", "wait 0.75", "click closeButton");
		said = Do("store");
		Assert.Contains("Coins1: $0.99 for 2000 instead of 1000 (", said);
		Assert.Contains("Diamonds3: $4.99 for 120 instead of 60 (", said);
		BankMenuItemScript item = Hud.bankItems[0];
		// The crossout line is scaled to the reward text's width times 150, compared to three
		// decimal places.
		Assert.Equal(item.itemReward.TotalWidth * 150, item.transform.Find("CrossoutLine(Clone)").localScale.x, 3);
		// While the reward is crossed out, its text is drawn at 0.076 instead of 0.1.
		Assert.Equal(0.076f, item.itemReward.characterSize);
		// The promotion ends: the bonus goes and the base amount is whole again.
		GameModel.instance.serverVars.iapPromotionStartTime -= TimeSpan.FromHours(25);
		// Going back 25 hours takes the promotion, whose timer starts at 23:59:xx, past its end.
		// The wait gives the item time to redraw.
		Do("wait 1.1");
		Assert.Null(item.transform.Find("CrossoutLine(Clone)"));
		Assert.Equal(2, item.GetComponentsInChildren<SpriteText>().Length);
		Assert.Equal(0.1f, item.itemReward.characterSize);
	}

	[Fact]
	public void FundingPanelSlidesInThenItsButtonsWork()
	{
		Start();
		// The cheapestButton click comes while the panel is still sliding in from above (y above
		// 1.5), and it starts no purchase.
		string said = Do("click PinballCoinSlot", "click cheapestButton");
		Assert.Contains("funding panel: Need More Coins? | Get a coin pack and keep going! | $0.99 for 1000, $49.99 for 90000", said);
		Assert.DoesNotContain("purchasing", said);
		FundingPanelScript panel = Panel;
		Assert.True(panel.transform.position.y > 1.5f);
		Do("wait 0.75");
		Assert.Equal(Vector3.zero, panel.transform.position);
		// The first-time bonus is due: the banner is in, with "+N" labels and its timer.
		Assert.Equal(new Vector3(1.2f, -0.156f, 0f), panel.iAPPromoPanel.transform.localPosition);
		Assert.Equal("100% BONUS", panel.iapPromoTitle.Text);
		Assert.Equal("+1000", panel.cheapestReward.GetComponentsInChildren<SpriteText>()[1].Text);
		Assert.Equal("+90000", panel.valueReward.GetComponentsInChildren<SpriteText>()[1].Text);
		Assert.StartsWith("23:59:", panel.iapPromoTimer.Text);
		Assert.Equal("BUY Best Value", panel.valueBuyString.text + " " + panel.valueDescription.text);
		Assert.Same(GameModel.instance.fontModel.coinFatFont, panel.valueReward.font);
		Assert.Equal(-0.02f, panel.cheapestCoinIcon.transform.localPosition.z, 4);
		Assert.Equal(0f, panel.cheapestDiamondIcon.transform.localPosition.z);
		// ShowAds("diamond") pushes the cheap deal back to z 2 and brings the diamond video button
		// forward to -2.
		panel.ShowAds("diamond");
		Assert.Equal(2f, panel.transform.Find("CheapDeal").localPosition.z);
		Assert.Equal(-2f, panel.freeDiamondButton.transform.parent.localPosition.z);
		Assert.Equal(0f, panel.freeCoinButton.transform.parent.localPosition.z);
		Assert.Equal("Watch a video for free diamonds!", panel.freeDiamondButtonDescription.Text);
		// Parallel arrays: button i must print results[i]. An empty result always matches, so for
		// those buttons only the panel closing is checked.
		string[] buttons = { "closeButton", "backgroundCloseButton", "cheapestButton", "valueButton", "freeCoinButton", "freeDiamondButton", "iapPromoButton" };
		string[] results = { "", "", "android.coins1", "android.coins6", "panel: Free Coins", "HeyZap:default-show", "" };
		for (int i = 0; i < buttons.Length; i++)
		{
			// Each click after the first reopens the panel, because the previous click closed it.
			if (i > 0)
				Do("send Boss BossScript PlayNeedCashAction", "wait 0.5");
			Assert.Contains(results[i], Do("click " + buttons[i]));
			Assert.Null(Panel);
		}
		// After the last click the HUD menu is open with all 14 bank items built.
		Assert.True(HUD.IsMenuOpen());
		Assert.Equal(14, Hud.bankItems.Count);
	}

	// The corners a star trail reaches, in order: 0 top left, 1 top right, 2 bottom right, 3 bottom left.
	static string Lap(ParticleSystem iTrail, Transform[] iCorners, float iSeconds, Func<bool> iEach = null)
	{
		// Holds one digit per corner reached, so "0123" is one trip around.
		string reached = "";
		// Game time advances by each frame's deltaTime until iSeconds have passed.
		for (float t = 0; t < iSeconds; t += Time.deltaTime)
		{
			EngineHost.Frame();
			int corner = Array.FindIndex(iCorners, c => c.localPosition == iTrail.transform.localPosition);
			// A corner counts only while the trail emits and when it differs from the last digit,
			// so frames spent resting on a corner count once.
			if (corner >= 0 && !reached.EndsWith(corner.ToString()) && iTrail.enableEmission)
				reached += corner;
			// iEach runs every frame so that callers can sample values; its return value is
			// ignored.
			if (iEach != null)
				iEach();
		}
		return reached;
	}

	[Fact]
	public void BuyAndAssembleButtonsRunStarTrailsRoundTheirCorners()
	{
		Start();
		Do("send Boss BossScript PlayNeedCashAction");
		BuyButtonScript buy = Panel.buyButton;
		float max = 1;
		// One lap in 3.6 s ends back at top left. The lambda records the button's largest scale,
		// and the comparison only turns the assignment into a bool.
		Assert.StartsWith("01230", Lap(buy.starTrail, new Transform[] { buy.topLeft, buy.topRight, buy.bottomRight, buy.bottomLeft }, 3.6f, () => (max = Math.Max(max, buy.transform.localScale.x)) > 0));
		Assert.InRange(max, 1.04f, 1.05f);
		AssembleButtonScript assemble = GameObject.Find("AssembleButton").GetComponent<AssembleButtonScript>();
		// startAnimation is sent twice, and the test expects two laps ("012301230") in 8 s, with
		// the trail not emitting before the first lap or after the second.
		Do("send AssembleButton AssembleButtonScript startAnimation 1", "send AssembleButton AssembleButtonScript startAnimation 1");
		Assert.False(assemble.starTrail.enableEmission);
		Assert.Equal("012301230", Lap(assemble.starTrail, new Transform[] { assemble.topLeft, assemble.topRight, assemble.bottomRight, assemble.bottomLeft }, 8f));
		Assert.False(assemble.starTrail.enableEmission);
	}

	[Fact]
	public void TagComponentsKeepTheirValuesInACopy()
	{
		Start();
		GameObject tab = new GameObject("WeaponTab");
		tab.AddComponent<EnumLanguage>().language = Language.HUD_Next;
		tab.AddComponent<EnumHUDTab>().hudTab = HUDTab.Store;
		tab.AddComponent<EnumWeaponID>().weaponID = WeaponID.Rocket;
		tab.AddComponent<EnumStoreCategory>().storeCategory = (StoreCategory)2;
		EnumWeaponCategory category = tab.AddComponent<EnumWeaponCategory>();
		category.weaponCategory = (WeaponCategory)3;
		category.AssembleIcon = GameScene.Sprite(GameScene.Part(tab, "AssembleIcon", Vector3.zero)).GetComponent<tk2dSprite>();
		// Instantiate copies the component fields, and the AssembleIcon reference is remapped to
		// the copy's own child, which the last assertion checks with Same.
		GameObject copy = (GameObject)UnityEngine.Object.Instantiate(tab);
		Assert.Equal(Language.HUD_Next, copy.GetComponent<EnumLanguage>().language);
		Assert.Equal(HUDTab.Store, copy.GetComponent<EnumHUDTab>().hudTab);
		Assert.Equal(WeaponID.Rocket, copy.GetComponent<EnumWeaponID>().weaponID);
		Assert.Equal((StoreCategory)2, copy.GetComponent<EnumStoreCategory>().storeCategory);
		Assert.Equal((WeaponCategory)3, copy.GetComponent<EnumWeaponCategory>().weaponCategory);
		Assert.Same(copy.transform.Find("AssembleIcon").GetComponent<tk2dSprite>(), copy.GetComponent<EnumWeaponCategory>().AssembleIcon);
	}

	[Fact]
	public void APackIsUnpaidInARunAndOnceApprovedIsCheckedGrantedAndKept()
	{
		Start();
		string[] purchase = null;
		// Records the data and signature of each purchase that reaches verification, so the
		// receipt can be looked up and replayed later.
		Action<string, string> keep = (data, signature) => purchase = new string[] { data, signature };
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += keep;
		ReceiptServer server = new ReceiptServer();
		try
		{
			// Without approval the click fails as unpaid and nothing reaches verification.
			string said = Do("store", "click clickArea#7");
			Assert.Contains("purchaseFailedEvent: unpaid", said);
			Assert.Null(purchase);
			Assert.Equal(0, GameModel.instance.diamonds);
			// Approved, with no server to ask: rewarded (25 and the game's own 8 for a purchase).
			GoogleIAB.ApproveNextPurchaseForTest();
			said = Do("click clickArea#7");
			// 33 diamonds is the pack's 25 plus the game's own 8 for a purchase.
			Assert.Contains("diamonds 0 -> 33\npanel: Congratulations! | You got 25 diamonds! [OK]\n", said);
			Assert.Contains("event: design:IAP:Convert:Store:Diamonds2\nevent: business:USD:199:Store:Diamonds2:Store:receipt\nevent: design:IAP:Conversion:Store:Diamonds2\n", said);
			Assert.Equal(1, GameModel.instance.playerInfo.iapBoughtCount);
			Assert.Equal(1.99f, GameModel.instance.playerInfo.totalIAPBought);
			// The stored receipts are keyed by the purchaseToken inside the JSON purchase data.
			Assert.True(IAP.GetAllStoredReceipts().ContainsKey((string)((Hashtable)MiniJSONOld.jsonDecode(purchase[0]))["purchaseToken"]));
			// The approval was for one purchase; the kept receipt is not redeemed twice.
			Assert.Contains("unpaid", Do("click clickArea#7"));
			// Replaying the kept receipt leaves diamonds at 33.
			Replay(purchase);
			Do("wait 0.1");
			Assert.Equal(33, GameModel.instance.diamonds);
			// With the receipt server: a new receipt passes, the same one in another game is refused.
			string url = server.Start();
			GameModel.instance.serverHandler.baseGHServerURL = url;
			GoogleIAB.ApproveNextPurchaseForTest();
			said = WaitFor("You got 2500 coins!", Do("click clickArea#1"));
			Assert.Contains("passed IAP verification!", said);
			Assert.Contains("coins 0 -> 2515", said);
			// A new game has a fresh save folder and 0 coins, but the server has already seen the
			// receipt, so replaying it prints "repeated receipt" and grants nothing.
			Start();
			GameModel.instance.serverHandler.baseGHServerURL = url;
			Replay(purchase);
			said = WaitFor("Purchase is done through IAP hack!");
			Assert.Contains("repeated receipt", said);
			Assert.DoesNotContain("Congratulations", said);
			Assert.Equal(0, GameModel.instance.coins);
		}
		finally
		{
			// The event is static: without unsubscribing, later tests would keep writing into this
			// lambda.
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= keep;
			server.Stop();
		}
	}

	[Fact]
	public void FirstTimeBonusStartsAtItsLevelAndDoublesWhilePurchasesRemain()
	{
		Start();
		// At level 0 no first-time bonus is due, and the banner stays out at y 2.1.
		GameModel.instance.playerInfo.level = 0;
		Do("send Boss BossScript PlayNeedCashAction", "wait 0.75");
		Assert.False(IAP.NeedToRewardBonusIAP());
		Assert.Equal(new Vector3(1.2f, 2.1f, 0f), Panel.iAPPromoPanel.transform.localPosition);
		GameModel.instance.playerInfo.level = 1;
		Do("click closeButton", "send Boss BossScript PlayNeedCashAction", "wait 0.75");
		// At level 1 the multiplier is 2, and the one-time flag is already spent on starting the
		// bonus.
		Assert.Equal(2f, IAP.GetIAPPromotionMultiplier());
		Assert.False(IAP.canDoFirstTimeBonus);
		// Its timer follows the clock: an hour gone shows an hour less.
		GameModel.instance.serverVars.iapPromotionStartTime -= TimeSpan.FromHours(1);
		Do("wait 2");
		// One hour taken from a 24-hour timer leaves just under 23 hours.
		Assert.InRange(IAP.iapPromotionTimeLeft.TotalHours, 22.9, 23);
		Assert.StartsWith("22:59:", Panel.iapPromoTimer.Text);
		GoogleIAB.ApproveNextPurchaseForTest();
		string said = Do("click cheapestButton");
		// 2015 is the pack's 1000 doubled to 2000, plus 15.
		Assert.Contains("coins 0 -> 2015\npanel: Congratulations! | You got 2000 coins!", said);
		Assert.Contains("event: design:IAP:Convert:FundingPanel\n", said);
		GoogleIAB.ApproveNextPurchaseForTest();
		// The second purchase gives 1015, which is 1000 plus 15 with no doubling, so the bonus
		// covered only the first.
		Assert.Contains("coins 2015 -> 3030", Do("store", "click clickArea#0"));
	}

	[Fact]
	public void AmazonStoreLoadsItsSkusAndUserThenVerifiesApprovedPurchases()
	{
		// A static switch read when the game starts, so it is set before Start and cleared in
		// finally.
		GameModel.isAmazonAppStore = true;
		ReceiptServer server = new ReceiptServer();
		try
		{
			Start();
			// A click before the SKUs and user ID arrive is refused with this message.
			Assert.Contains("Amazon SKU not available or user ID missing", Do("store", "click clickArea#0"));
			string said = Do("wait 1.1");
			Assert.Contains("available SKU count: 12", said);
			Assert.Contains("onGetUserIdResponseEventAmazon: amzn1.account.", said);
			Assert.Contains("purchaseFailedEventAmazon: unpaid", Do("click clickArea#8"));
			Assert.Equal(0, GameModel.instance.diamonds);
			AmazonIAP.ApproveNextPurchaseForTest();
			// 68 is the pack's 60 plus 8.
			Assert.Contains("diamonds 0 -> 68\npanel: Congratulations! | You got 60 diamonds!", Do("click clickArea#8"));
			GameModel.instance.serverHandler.baseGHServerURL = server.Start();
			AmazonIAP.ApproveNextPurchaseForTest();
			said = WaitFor("You got 6000 coins!", Do("click clickArea#2"));
			Assert.Contains("Amazon verify: Verification passed!", said);
			// Two receipts are kept: the diamond pack and the verified coin pack.
			Assert.Equal(2, IAP.GetAllStoredReceipts().Count);
		}
		finally
		{
			server.Stop();
			// Clears the engine's static world so that the Amazon setup does not leak into later
			// tests.
			EngineHost.Reset();
			GameModel.isAmazonAppStore = false;
		}
	}

	[Fact]
	public void PricesReceiptsAndPromotionComeBackFromTheSaveFile()
	{
		// The same folder is passed to both Starts, so the second game loads what the first one
		// saved.
		string dir = Folder();
		Start(dir);
		// A localized price and currency code for the first pack, which must survive the reload.
		IAP.savedIAPFormattedPrice[0] = "0,89 €";
		IAP.savedIAPCurrencyCode = "EUR";
		Do("send Boss BossScript PlayNeedCashAction", "wait 0.6");
		// Two promotion purchases left; buying one leaves 1 to be saved.
		IAP.iapPromotionCountLeft = 2;
		GoogleIAB.ApproveNextPurchaseForTest();
		// SaveGame is sent explicitly, so the second Start reads the purchase, the receipt and the
		// promotion state.
		Do("click cheapestButton", "send GameModel GameModel SaveGame");
		string[] receipts = IAP.GetAllStoredReceipts().Keys.ToArray();
		Start(dir);
		// With one promotion purchase left, the reloaded store still doubles the pack and shows
		// the saved euro price.
		Assert.Contains("Coins1: 0,89 € for 2000 instead of 1000 (", Do("store"));
		Assert.Equal("EUR", IAP.savedIAPCurrencyCode);
		Assert.Equal(receipts, IAP.GetAllStoredReceipts().Keys);
		Assert.Single(receipts);
		Assert.Equal(1, IAP.iapPromotionCountLeft);
		// The timer was not moved, so close to the full 24 hours remain.
		Assert.InRange(IAP.iapPromotionTimeLeft.TotalHours, 23.9, 24);
		Assert.Equal(2015, GameModel.instance.coins);
	}

	[Fact]
	public void DesignProgressionAndResourceEventsReachTheWrapperThroughTheRightOverload()
	{
		// No game is started; earlier events are skipped by counting those already in the
		// wrapper's list.
		int first = GA_Wrapper.events.Count;
		GameAnalytics.NewDesignEvent("Store:Open");
		GA_Design.NewEvent("Boss:Kill", 0f);
		GA_Progression.NewEvent(GAProgressionStatus.Start, "Arcade");
		GA_Progression.NewEvent(GAProgressionStatus.Complete, "Arcade", 0);
		GA_Progression.NewEvent(GAProgressionStatus.Fail, "Arcade", "Boss");
		GA_Progression.NewEvent(GAProgressionStatus.Complete, "Arcade", "Boss", 7);
		GA_Progression.NewEvent(GAProgressionStatus.Fail, "Arcade", "Boss", "Rocket");
		GA_Progression.NewEvent(GAProgressionStatus.Complete, "Arcade", "Boss", "Rocket", 9);
		GA_Resource.NewEvent(GAResourceFlowType.Sink, "coins", 50f, "Weapon", "Rocket");
		// Each overload joins its arguments with colons, placing any number last. The floats 0 and
		// 50 print without decimals.
		Assert.Equal(new string[] { "design:Store:Open", "design:Boss:Kill:0", "progression:Start:Arcade", "progression:Complete:Arcade:0", "progression:Fail:Arcade:Boss",
			"progression:Complete:Arcade:Boss:7", "progression:Fail:Arcade:Boss:Rocket", "progression:Complete:Arcade:Boss:Rocket:9", "resource:Sink:coins:50:Weapon:Rocket" }, GA_Wrapper.events.Skip(first));
	}
}

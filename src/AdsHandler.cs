/*
 * Runs the game's ad and free-reward flow from one MonoBehaviour that reads and changes the shared
 * GameModel.instance player data. On Start it installs the Heyzap display listeners and schedules
 * SDK start-up three seconds later. It also starts a once-per-second timer that resets the rolling
 * reward-video limits. Show requests made before the SDK has started are parked in flags and
 * replayed when the incentivized listener reports an ad available. Reward paths (videos, Kiip
 * content, free-coin social tasks, check-out-games bonuses, promotion packages) end in GHTool
 * alert panels, with coins or diamonds granted either before the panel appears or in its button
 * callback. Boss-death ads, rate prompts and hacker ads are decided in a coroutine from session
 * kill counts, server percentages and player status.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdsHandler : MonoBehaviour 
{
	
	/// <summary>
	/// Cap on coin or diamond reward videos per rolling window. CanWatchCoinVideo and
	/// CanWatchDiamondVideo allow a video while the matching count is below it, so counts 0 through
	/// 4 pass and 5 blocks.
	/// </summary>
	const int MAX_VIDEO_COUNT = 5;
	/// <summary>
	/// Window length in minutes. It starts at the window's first counted video, and
	/// RefreshRewardVideoCounts zeroes the count once more than this many minutes have passed.
	/// </summary>
	const int VIDEO_REFRESH_MINTUES = 10;
	
	/// <summary>
	/// Gate for DoHackerAds. It is cleared when a hacker interstitial is requested and set again by
	/// CanShowHackerAdsSoon 120 seconds later, so hacker ads are requested at most once per two
	/// minutes.
	/// </summary>
	private bool canShowHackerAds = true;
	public AdsHandler()
	{
	}
	
	/// <summary>
	/// Shared by the coin and diamond check-out-games paths: once either shows its out-of-rewards
	/// message, neither shows it again for the life of this component.
	/// </summary>
	bool noMoreCheckOutGamesMessageShown;
	
	public int checkFlurryCount = 0; // for debug purpose.
	
	public bool isFlurryVideoFetched = false;	
	
	public int lastIGFRShownKillCount = 0;
	
	/// <summary>
	/// Session kill count at which the first boss-death ad is forced; drawn once in Start.
	/// </summary>
	int sessionKillToShowAds = 0;
	
	/// <summary>
	/// Limits the rate prompt to one per session, on top of the persisted ratePromtCountLeft.
	/// </summary>
	bool rateTheGamePromptedInThisSession;
	
	/// <summary>
	/// Set by the first IsHeyzapInitilized call. From then on that method reports the SDK as ready,
	/// even though the fetch it schedules runs a second later.
	/// </summary>
	bool appInitialized = false;
	
	/// <summary>
	/// Set when ShowVideo or ShowInterstitial runs before the SDK has started. The incentivized
	/// listener's "available" branch consumes at most one of these per event, video first.
	/// </summary>
	bool showVideoAfterFetched = false;
	
	bool showInterstitialAfterFetched = false;
	
	/// <summary>
	/// Which reward the next incentivized "show" event pays. It is reset to None after each payout,
	/// so a later show without a new ShowVideo call pays nothing.
	/// </summary>
	VideoRewardType rewardAfterVideo = VideoRewardType.None;
	
	/// <summary>
	/// Wall-clock start of a free-coin social task, compared with DateTime.Now after the timing
	/// coroutine's wait.
	/// </summary>
	System.DateTime freeCoinTaskStartTime;
	
	static Heyzap.HZInterstitialAd.AdDisplayListener cachedInterstitialListener;
	
	void Start () 
	{
		// Listeners are installed before anything can start or show an ad.
		AddDelegates();
		// Integer Random.Range excludes its upper bound, so the forced boss-death ad comes at
		// session kill 2, 3 or 4.
		sessionKillToShowAds = Random.Range(2, 5);
		// After 3 seconds this calls IsHeyzapInitilized. Its first call starts the SDK and returns
		// false, which that caller ignores.
		Invoke("CheckIfNeedToAutoFetchSoon", 3f);
		StartCoroutine(CheckBattleRunAd());
		CheckDailyReward();
		
		// Runs every second, starting 1 second in, so an expired 10-minute window is noticed
		// within about a second.
		InvokeRepeating("RefreshRewardVideoCounts", 1f, 1f);
	}
	
	void Update () 
	{
	
	}
	
	#region KIIP STUFFS

	/// <summary>
	/// While this is false, every Kiip hook below runs only when GameModel.IsIPhone() is true.
	/// </summary>
	static bool enableKiipForAndroid=false;
	void OnEnable ()
	{
		// Subscribes the logging and reward handlers further down to Kiip's static events.
		// OnDisable removes them under the same condition so subscriptions and removals pair up.
		if(enableKiipForAndroid || GameModel.IsIPhone())
		{
			Kiip.sessionFailedToStartEvent += sessionFailedToStartEvent;
			Kiip.sessionStartedEvent += sessionStartedEvent;
			
			Kiip.onSaveMomentFailedEvent += onSaveMomentFailedEvent;
			Kiip.onSaveMomentFinishedEvent += onSaveMomentFinishedEvent;
			
			Kiip.onContentEvent += onContentEvent;
			
			Kiip.onShowNotificationEvent += onShowNotificationEvent;
			Kiip.onClickNotificationEvent += onClickNotificationEvent;
			Kiip.onDismissNotificationEvent += onDismissNotificationEvent;
			
			Kiip.onShowModalEvent += onShowModalEvent;
			Kiip.onDismissModalEvent += onDismissModalEvent;
			
			Kiip.onShowPoptartEvent += onShowPoptartEvent;
			Kiip.onDismissPoptartEvent += onDismissPoptartEvent;
		}		
	}

	void OnDisable()
	{
		if(enableKiipForAndroid || GameModel.IsIPhone())
		{
			Kiip.sessionFailedToStartEvent -= sessionFailedToStartEvent;
			Kiip.sessionStartedEvent -= sessionStartedEvent;
			
			Kiip.onSaveMomentFailedEvent -= onSaveMomentFailedEvent;
			Kiip.onSaveMomentFinishedEvent -= onSaveMomentFinishedEvent;
			
			Kiip.onContentEvent -= onContentEvent;
			
			Kiip.onShowNotificationEvent -= onShowNotificationEvent;
			Kiip.onClickNotificationEvent -= onClickNotificationEvent;
			Kiip.onDismissNotificationEvent -= onDismissNotificationEvent;
			
			Kiip.onShowModalEvent -= onShowModalEvent;
			Kiip.onDismissModalEvent -= onDismissModalEvent;
			
			Kiip.onShowPoptartEvent -= onShowPoptartEvent;
			Kiip.onDismissPoptartEvent -= onDismissPoptartEvent;
		}	
	}

	#endregion KIIP STUFFS

	#region FLURRY STUFFS
	
	void CheckIfNeedToAutoFetchSoon()
	{
		IsHeyzapInitilized();
	}
	
	/// <summary>
	/// Requests an interstitial for players whose IsHacker() is true, then blocks further calls for
	/// 120 seconds.
	/// </summary>
	public void DoHackerAds()
	{
		if(canShowHackerAds)
		{
			if(GameModel.instance.playerInfo != null && GameModel.instance.playerInfo.IsHacker())
			{
				print ("GH: showing ads because player's a hacker");
				canShowHackerAds = false;
				// The cooldown coroutine is started and stopped by name, which lets this
				// StopCoroutine cancel a still-running cooldown before a new one begins.
				StopCoroutine("CanShowHackerAdsSoon");
				StartCoroutine("CanShowHackerAdsSoon");
				ShowInterstitial();
			}
		}
	}
	
	/// <summary>
	/// Records the reward type first so the incentivized listener can pay it on "show". If the SDK
	/// has not started yet, this call starts it and parks the request in showVideoAfterFetched
	/// until an "available" event arrives.
	/// </summary>
	public void ShowVideo(VideoRewardType iRewardType) 
	{
		Debug.LogError ("Show video!");
		
		rewardAfterVideo = iRewardType;
		if(IsHeyzapInitilized())
		{
			Heyzap.HZIncentivizedAd.Show();
		}
		else
		{
			showVideoAfterFetched = true;
		}
	}
	
	/// <summary>
	/// Same parking scheme as ShowVideo, using showInterstitialAfterFetched.
	/// </summary>
	public void ShowInterstitial()
	{
		if(IsHeyzapInitilized())
		{
			Heyzap.HZInterstitialAd.Show();
		}		
		else
		{
			showInterstitialAfterFetched = true;
		}
	}
	
	/// <summary>
	/// Also performs lazy start-up. It returns false only on the very first call, which starts the
	/// SDK and schedules FetchAdsSoon one second later; every later call returns true.
	/// </summary>
	bool IsHeyzapInitilized()
	{
		if(!appInitialized)
		{				
			appInitialized = true;
			Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
			Invoke("FetchAdsSoon", 1f);
			return false;
		}
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// Requests incentivized, interstitial and video ads together; the incentivized listener reacts
	/// to the resulting "available" state.
	/// </summary>
	void FetchAdsSoon()
	{
		Heyzap.HZIncentivizedAd.Fetch();
		Heyzap.HZInterstitialAd.Fetch();
		Heyzap.HZVideoAd.Fetch();
	}
	
	void AddDelegates () 
	{				
		// Incentivized listener. On "show" it pays rewardAfterVideo using server-configured coin
		// or diamond amounts, granted through the reward panels before they appear. On "available"
		// it replays one parked show request. Every other state is only logged.
		Heyzap.HZIncentivizedAd.AdDisplayListener HZIncentivizedAdDisplayListener = delegate(string adState, string adTag)
		{
			Debug.Log("GH: " + "HeyZap:" + adTag + "-" + adState);
			
			if(adState.Equals("show"))
			{
				if(rewardAfterVideo == VideoRewardType.Coins)
				{
					ShowCoinRewardPanel(GameModel.instance.serverVars.defaultInGameFreeRewardAmount, IncomeType.Ads);
				}
				else if(rewardAfterVideo == VideoRewardType.Diamonds)
				{
					ShowDiamondRewardPanel(GameModel.instance.serverVars.freeDiamondTaskRewardAmount, IncomeType.Ads);
				}
				
				// Cleared on every show, paid or not, so each ShowVideo call pays at most once.
				rewardAfterVideo = VideoRewardType.None;
			}
			if(adState.Equals("hide"))
			{}
			if(adState.Equals("click"))
			{}
			if(adState.Equals("failed"))
			{}
			if(adState.Equals("available"))
			{
				
				// The interstitial listener only logs, so a parked interstitial is served here
				// from the incentivized listener, and only when no video is also parked. Example:
				// ShowInterstitial before start-up sets the flag, and the next incentivized
				// "available" event shows the interstitial.
				if(showVideoAfterFetched)
				{
					Debug.Log("GH: Showing video after fetched");
					showVideoAfterFetched = false;
					Heyzap.HZIncentivizedAd.Show();
				}
				else if(showInterstitialAfterFetched)
				{
					Debug.Log("GH: Showing interstitial after fetched");
					showInterstitialAfterFetched = false;
					Heyzap.HZInterstitialAd.Show();
				}
			}
			if(adState.Equals("fetch_failed"))
			{}
			
			// Completion results are only logged; payment has already happened on "show".
			if(adState.Equals("incentivized_result_complete"))
			{}
			if(adState.Equals("incentivized_result_incomplete"))
			{}
		};
		
		// Logs interstitial states only; it triggers nothing.
		Heyzap.HZInterstitialAd.AdDisplayListener HZInterstitialAdDisplayListener = delegate(string adState, string adTag) { 
			Debug.Log("GH: " + "HeyZap int:" + adTag + "-" + adState);
		};
		
		
		Heyzap.HZInterstitialAd.SetDisplayListener( HZInterstitialAdDisplayListener );
		Heyzap.HZIncentivizedAd.SetDisplayListener( HZIncentivizedAdDisplayListener );
	}
	
	#endregion FLURRY STUFFS
	
	
	IEnumerator CanShowHackerAdsSoon()
	{
		yield return new WaitForSeconds(120f);
		
		canShowHackerAds = true;
	}
	
	/// <summary>
	/// After a 1-second delay, shows the battle-run panel while the persisted battleRunAdCount is
	/// below 2, and saves the incremented count. Counts 0 and 1 show it and 2 stops it, so across
	/// launches the panel appears at most twice.
	/// </summary>
	IEnumerator CheckBattleRunAd()
	{
		yield return new WaitForSeconds(1f);
		
		if(GameModel.instance.playerInfo.battleRunAdCount < 2)
		{
			GameModel.instance.adsHandler.PromptDownLoadTT2();
			GameModel.instance.playerInfo.battleRunAdCount++;	
			GameModel.instance.SaveGame();
		}
	}
	
	public static bool IsKiipEnabledForAndroid()
	{
		return enableKiipForAndroid;
	}


	/// <summary>
	/// Pays iAmount diamonds through the diamond reward panel, under the same platform gate as the
	/// Kiip event hooks.
	/// </summary>
	public void KiipRewardHandler(float iAmount)
	{
		if(enableKiipForAndroid || GameModel.IsIPhone() )
		{
			ShowDiamondRewardPanel(iAmount, IncomeType.Ads);
		}
	}
	
	public void SubmitKiipMoment()
	{
		if(enableKiipForAndroid || GameModel.IsIPhone() )
		{
			// The moment id is "BOSS_KILL_" followed by the current weapon id from PlayScene.
			Kiip.saveMoment("BOSS_KILL_"+PlayScene.instance.GetCurrentWeaponID());
		}
	}
	
	/// <summary>
	/// Picks the Kiip app key by device, then by rating. iPhone is tested before iPad, and Android
	/// splits on the Amazon store flag. Any other platform gets the initial string.Empty.
	/// </summary>
	public static string GetKiipKey()
	{
		string s= string.Empty;
		
		if(GameModel.IsIPhone())
		{
			if(GameModel.IsRatedR())
			{
				s = "YOUR_KIIP_APP_KEY_IPHONE_RATED_R";
			}
			else
			{
				s = "YOUR_KIIP_APP_KEY_IPHONE";
			}
		}
		else if(GameModel.IsIPad())
		{
			if(GameModel.IsRatedR())
			{
				s = "YOUR_KIIP_APP_KEY_IPAD_RATED_R";
			}
			else
			{
				s = "YOUR_KIIP_APP_KEY_IPAD";
			}
		}
		else if(GameModel.IsAndroid())
		{
			if(GameModel.isAmazonAppStore)
			{
				if(GameModel.IsRatedR())
				{
					s = "YOUR_KIIP_APP_KEY_AMAZON_RATED_R";
				}
				else
				{
					s = "YOUR_KIIP_APP_KEY_AMAZON";
				}
			}
			else
			{
				if(GameModel.IsRatedR())
				{
					s = "YOUR_KIIP_APP_KEY_ANDROID_RATED_R";
				}
				else
				{
					s = "YOUR_KIIP_APP_KEY_ANDROID";
				}
			}
		}
		
		return s;
	}
	
	/// <summary>
	/// Same decision tree as GetKiipKey, returning the matching secret.
	/// </summary>
	public static string GetKiipSecret()
	{
		string s= string.Empty;
		
		if(GameModel.IsIPhone())
		{
			if(GameModel.IsRatedR())
			{
				s = "YOUR_KIIP_APP_SECRET_IPHONE_RATED_R";
			}
			else
			{
				s = "YOUR_KIIP_APP_SECRET_IPHONE";
			}
		}
		else if(GameModel.IsIPad())
		{
			if(GameModel.IsRatedR())
			{
				s = "YOUR_KIIP_APP_SECRET_IPAD_RATED_R";
			}
			else
			{
				s = "YOUR_KIIP_APP_SECRET_IPAD";
			}
		}
		else if(GameModel.IsAndroid())
		{
			if(GameModel.isAmazonAppStore)
			{
				if(GameModel.IsRatedR())
				{
					s = "YOUR_KIIP_APP_SECRET_AMAZON_RATED_R";
				}
				else
				{
					s = "YOUR_KIIP_APP_SECRET_AMAZON";
				}
			}
			else
			{
				if(GameModel.IsRatedR())
				{
					s = "YOUR_KIIP_APP_SECRET_ANDROID_RATED_R";
				}
				else
				{
					s = "YOUR_KIIP_APP_SECRET_ANDROID";
				}
			}
		}
		
		return s;
	}

    void sessionFailedToStartEvent(string param)
	{
		UnityEngine.Debug.Log("sessionFailedToStartEvent: " + param);
	}
	
	void sessionStartedEvent()
	{
		UnityEngine.Debug.Log("sessionStartedEvent");
	}
	
	void onSaveMomentFailedEvent (string param)
	{
		UnityEngine.Debug.Log("onSaveMomentFailedEvent: " + param);
	}
	
	void onSaveMomentFinishedEvent ()
	{
		UnityEngine.Debug.Log("onSaveMomentFinishedEvent");
	}
	
	/// <summary>
	/// The content quantity goes straight to the diamond panel as Ads income, which grants and
	/// saves before the panel appears.
	/// </summary>
	void onContentEvent(Kiip.Content content)
	{
		UnityEngine.Debug.Log("onContentEvent: " + content);
		
		GameModel.instance.adsHandler.ShowDiamondRewardPanel(content.quantity, IncomeType.Ads);
	}
	
	void onSwarmEvent(string id)
	{
		UnityEngine.Debug.Log("onSwarmEvent: " + id);
	}
	
	void onShowNotificationEvent ()
	{
		UnityEngine.Debug.Log("onShowNotificationEvent");
	}
	
	void onClickNotificationEvent ()
	{
		UnityEngine.Debug.Log("onClickNotificationEvent");
	}
	
	void onDismissNotificationEvent ()
	{
		UnityEngine.Debug.Log("onDismissNotificationEvent");
	}
	
	void onShowModalEvent ()
	{
		UnityEngine.Debug.Log("onShowModalEvent");
	}
	
	void onDismissModalEvent ()
	{
		UnityEngine.Debug.Log("onDismissModalEvent");
	}

	void onShowPoptartEvent ()
	{
		UnityEngine.Debug.Log("onShowPoptartEvent");
	}
	
	void onDismissPoptartEvent ()
	{
		UnityEngine.Debug.Log("onDismissPoptartEvent");
	}


	
	/// <summary>
	/// Same shape as GetKiipKey but with no iPad branch, so a device for which only IsIPad() is
	/// true gets the initial string.Empty. GetChartboostAppSignature follows the same tree.
	/// </summary>
	public string GetChartboostAppID()
	{
		string s= string.Empty;
		
		if(GameModel.IsIPhone())
		{
			if(GameModel.IsRatedR())
			{
				s = "YOUR_CHARTBOOST_APP_ID_IPHONE_RATED_R";
			}
			else
			{
				s = "YOUR_CHARTBOOST_APP_ID_IPHONE";
			}
		}
		else if(GameModel.IsAndroid())
		{
			if(GameModel.isAmazonAppStore)
			{
				if(GameModel.IsRatedR())
				{
					s = "YOUR_CHARTBOOST_APP_ID_AMAZON_RATED_R";
				}
				else
				{
					s = "YOUR_CHARTBOOST_APP_ID_AMAZON";
				}
			}
			else
			{
				if(GameModel.IsRatedR())
				{
					s = "YOUR_CHARTBOOST_APP_ID_ANDROID_RATED_R";
				}
				else
				{
					s = "YOUR_CHARTBOOST_APP_ID_ANDROID";
				}
			}
		}
		
		return s;
	}
	
	
   public string GetChartboostAppSignature()
	{
		string s= string.Empty;
		
		if(GameModel.IsIPhone())
		{
			if(GameModel.IsRatedR())
			{
				s = "YOUR_CHARTBOOST_APP_SIGNATURE_IPHONE_RATED_R";
			}
			else
			{
				s = "YOUR_CHARTBOOST_APP_SIGNATURE_IPHONE";
			}
		}
		else if(GameModel.IsAndroid())
		{
			if(GameModel.isAmazonAppStore)
			{
				if(GameModel.IsRatedR())
				{
					s = "YOUR_CHARTBOOST_APP_SIGNATURE_AMAZON_RATED_R";
				}
				else
				{
					s = "YOUR_CHARTBOOST_APP_SIGNATURE_AMAZON";
				}
			}
			else
			{
				if(GameModel.IsRatedR())
				{
					s = "YOUR_CHARTBOOST_APP_SIGNATURE_ANDROID_RATED_R";
				}
				else
				{
					s = "YOUR_CHARTBOOST_APP_SIGNATURE_ANDROID";
				}
			}
		}
		
		return s;
	}
	
	/// <summary>
	/// Resets freePirateContinueLeft to 1 when the calendar date has advanced since
	/// lastDailyRewardReceivedTime. Nothing happens on the first playing day.
	/// </summary>
	public void CheckDailyReward()
    {
        PlayerInfo playerInfo = GameModel.instance.playerInfo;

        if (playerInfo.isFirstDayPlaying)
        {
            return;
        }

        bool newDay = false;
        // Only the Date parts are compared. A reward at 23:59 followed by a check at 00:01 gives
        // dayDiff 1; two times on the same date give 0.
        int dayDiff = (GameModel.instance.GetCurrentDateTime().Date - playerInfo.lastDailyRewardReceivedTime.Date).Days;

        if (dayDiff > 0)
        {
            newDay = true;
        }
        else if (dayDiff < 0)
        {
            Debug.LogError("last player reward was in future, error handling...");
            playerInfo.lastDailyRewardReceivedTime = GameModel.instance.GetCurrentDateTime();
        }

        if (newDay)
        {
            playerInfo.lastDailyRewardReceivedTime = GameModel.instance.GetCurrentDateTime();
            playerInfo.freePirateContinueLeft = 1;
        }
    }

    /// <summary>
    /// Builds the default text and delegates. For example, 10 diamonds gives reward_statement_1,
    /// then "10 ", then the diamond word, then reward_statement_2.
    /// </summary>
    public void ShowDiamondRewardPanel(float iDiamonds, IncomeType iIncomeType)
	{
		ShowDiamondRewardPanel(iDiamonds, Localization.GetLocalizedString(eLocalizedStrings.congratulations),
			Localization.GetLocalizedString(eLocalizedStrings.reward_statement_1) + iDiamonds + " " + Localization.GetDiamondString(iDiamonds) + Localization.GetLocalizedString(eLocalizedStrings.reward_statement_2), iIncomeType);
	}
	
	/// <summary>
	/// Grants and saves before the panel is shown, so either button only has to destroy the panel.
	/// IAP income adds 8 to the amount and passes 8 as the second AddDiamonds argument; every other
	/// type passes the amount unchanged with 0. Example: 20 IAP diamonds call AddDiamonds(28, 8,
	/// IAP).
	/// </summary>
	public void ShowDiamondRewardPanel(float iDiamonds, string iTitle, string iDescription, IncomeType iIncomeType)
	{
		// hack 
		if(iIncomeType == IncomeType.IAP)
		{
			GameModel.instance.AddDiamonds(iDiamonds + 8f, 8f, iIncomeType);
        }
        else
        {
            GameModel.instance.AddDiamonds(iDiamonds, 0f, iIncomeType);
        }
		
        GameModel.instance.SaveGame();

        GHTool.CreateAlertPanel(DiamondRewardPanelOkAction, DiamondRewardPanelOkAction, iTitle, iDescription);
	}

    /// <summary>
    /// Serves as both panel callbacks; it only destroys the panel because the reward was already
    /// granted.
    /// </summary>
    void DiamondRewardPanelOkAction(PanelScript iPanelScript)
	{
		Destroy(iPanelScript.gameObject);
	}



    public void ShowCoinRewardPanel(float iCoins, IncomeType iIncomeType)
	{
		ShowCoinRewardPanel(iCoins, Localization.GetLocalizedString(eLocalizedStrings.congratulations),
			Localization.GetLocalizedString(eLocalizedStrings.reward_statement_1) + iCoins + " " + Localization.GetCoinString(iCoins) + Localization.GetLocalizedString(eLocalizedStrings.reward_statement_2), iIncomeType);
	}
	
	/// <summary>
	/// Mirrors the diamond version with 15. IAP adds 15 to the amount and passes 15; other types
	/// pass the amount unchanged and still pass 15. Example: 100 Ads coins call AddCoins(100, 15,
	/// Ads).
	/// </summary>
	public void ShowCoinRewardPanel(float iCoins, string iTitle, string iDescription, IncomeType iIncomeType)
	{
		// hack 
		if(iIncomeType == IncomeType.IAP)
		{
			GameModel.instance.AddCoins(iCoins + 15f, 15f, iIncomeType);
        }
        else
        {
            GameModel.instance.AddCoins(iCoins, 15f, iIncomeType);
        }
		
		GameModel.instance.SaveGame();

        GHTool.CreateAlertPanel(CoinRewardPanelOkAction, CoinRewardPanelOkAction, iTitle, iDescription);
	}

    void CoinRewardPanelOkAction(PanelScript iPanelScript)
	{
		Destroy(iPanelScript.gameObject);
	}

	/// <summary>
	/// Entry point for the free-coin button, driven by the current task type. Facebook, twitter and
	/// website tasks with at least one use left open a confirmation panel, and checkOutGames
	/// advances the type and requests a coin video. Any other case advances the type and re-enters
	/// this method through GetNextFreeCoinTask, so the search continues until some type produces a
	/// panel or a video.
	/// </summary>
	public void FreeCoinButtonAction()
	{
        PlayerInfo playerInfo = GameModel.instance.playerInfo;
        ServerVars serverVars = GameModel.instance.serverVars;	
        
        bool showTask = false;
        bool showAds = false;
        	
        string message = string.Empty;
		
        if (playerInfo.currentFreeCoinsTaskType == FreeCoinsTaskType.facebook)
        {
            if (playerInfo.freeCoinTaskLeft[(int)playerInfo.currentFreeCoinsTaskType] >= 1)
            {
                message = Localization.GetLocalizedString(eLocalizedStrings.get_free_coins_1) + serverVars.freeCoinTaskRewardAmount + " " + Localization.GetCoinString(serverVars.freeCoinTaskRewardAmount) + Localization.GetLocalizedString(eLocalizedStrings.get_free_coins_2);
                showTask = true;
            }
        }
        else if (playerInfo.currentFreeCoinsTaskType == FreeCoinsTaskType.twitter)
        {
            if (playerInfo.freeCoinTaskLeft[(int)playerInfo.currentFreeCoinsTaskType] >= 1)
            {
                message = Localization.GetLocalizedString(eLocalizedStrings.get_free_coins_3) + serverVars.freeCoinTaskRewardAmount + " " + Localization.GetCoinString(serverVars.freeCoinTaskRewardAmount) + Localization.GetLocalizedString(eLocalizedStrings.get_free_coins_4);
                showTask = true;
            }
        }
        else if (playerInfo.currentFreeCoinsTaskType == FreeCoinsTaskType.ghWebsite)
        {
            if (playerInfo.freeCoinTaskLeft[(int)playerInfo.currentFreeCoinsTaskType] >= 1)
            {
                message = "Check out our webiste for " + serverVars.freeCoinTaskRewardAmount + " coins!";
                showTask = true;
            }
        }
        else if (playerInfo.currentFreeCoinsTaskType == FreeCoinsTaskType.checkOutGames)
        {
            showAds = true;
        }

        if (showTask)
        {
            GHTool.CreateConfirmationPanel(FreeCoinPanelYesButtonHandler, FreeCoinPanelNoButtonHandler, null, Localization.GetLocalizedString(eLocalizedStrings.get_free_coins_5), message, "OKAY", Localization.GetLocalizedString(eLocalizedStrings.no_skip));
        }
        else if (showAds)
        {
            // The type is advanced before the video, so the next press starts at the following
            // task.
            IncrementFreeCoinTask();
            ShowFreeCoinAds();
        }
        else
        {
            GetNextFreeCoinTask();
        }
    }

    /// <summary>
    /// Moves to the next task type and wraps with the modulo. If FREE_COINT_TASK_TYPE_COUNT were 5,
    /// index 4 would go to 0.
    /// </summary>
    void IncrementFreeCoinTask()
	{
		PlayerInfo playerInfo = GameModel.instance.playerInfo;
		int currentTaskIndex = (int)playerInfo.currentFreeCoinsTaskType;
		currentTaskIndex++;
		currentTaskIndex %= GHConst.FREE_COINT_TASK_TYPE_COUNT;
		playerInfo.currentFreeCoinsTaskType = (FreeCoinsTaskType)currentTaskIndex;
	}
    
    void GetNextFreeCoinTask()
    {
		IncrementFreeCoinTask();
        FreeCoinButtonAction();
	}

    /// <summary>
    /// Opens the page for the current task. The reward flag is saved before the app is left.
    /// StartCoroutine runs the timing coroutine up to its first yield immediately, so the start
    /// time is taken before OpenURL.
    /// </summary>
    void FreeCoinPanelYesButtonHandler(PanelScript iPanelScript)
    {
        PlayerInfo playerInfo = GameModel.instance.playerInfo;
        string address = GHConst.FACEBOOK_PAGE_ADDRESS;

        if (playerInfo.currentFreeCoinsTaskType == FreeCoinsTaskType.facebook)
        {
            address = GHConst.FACEBOOK_PAGE_ADDRESS;
        }
        else if (playerInfo.currentFreeCoinsTaskType == FreeCoinsTaskType.ghWebsite)
        {
            address = "http://www.evtazo.com";
        }
        else if (playerInfo.currentFreeCoinsTaskType == FreeCoinsTaskType.twitter)
        {
            address = "http://twitter.com/evtazo";
        }

        playerInfo.needToRewardFreeCoinTaskOnStartUp = true;
        GameModel.instance.SaveGame();
        StartCoroutine(CheckIfNeedToRewardFreeCoinTaskEnum());


        Application.OpenURL(address);
    }
	
	/// <summary>
	/// Measures wall-clock time with DateTime.Now across a 1-second wait. The coroutine resumes
	/// only when the game updates again, so time spent away after OpenURL counts toward the total.
	/// Example: with secondsToRewardFreeCoinTask at 10, returning after 25 seconds rewards the task
	/// and returning after 3 seconds does not.
	/// </summary>
	IEnumerator CheckIfNeedToRewardFreeCoinTaskEnum()
	{
		PlayerInfo playerInfo = GameModel.instance.playerInfo;
		ServerVars serverVars = GameModel.instance.serverVars;
		freeCoinTaskStartTime = System.DateTime.Now;
		
		yield return new WaitForSeconds(1f);
		
		// The flag is cleared in memory only; nothing here saves it.
		playerInfo.needToRewardFreeCoinTaskOnStartUp = false;
		
		double timeTaken = (System.DateTime.Now - freeCoinTaskStartTime).TotalSeconds;
		print("timeTaken:"+timeTaken+", need:"+serverVars.secondsToRewardFreeCoinTask);
		if(timeTaken > serverVars.secondsToRewardFreeCoinTask)
		{
			print("current task:"+playerInfo.currentFreeCoinsTaskType);
			RewardFreeCoinTask(playerInfo.currentFreeCoinsTaskType);
		}		
	}
    
    bool tapjoyComShown=false;
    /// <summary>
    /// Decrements freeDiamondsTaskLeft immediately, then after 4 seconds shows a panel whose OK
    /// button grants the diamonds. At zero or below nothing is granted, and the one-time
    /// out-of-rewards message is queued instead.
    /// </summary>
    public void RewardFreeDiamondForCheckingOutGames()
    {
        PlayerInfo playerInfo = GameModel.instance.playerInfo;

        int freeDiamondsRewardsLeft = playerInfo.freeDiamondsTaskLeft;
        print("checkOutGamesFreeDiamondRewardsLeft:" + freeDiamondsRewardsLeft);
        if (freeDiamondsRewardsLeft <= 0)
        {
            if (!noMoreCheckOutGamesMessageShown)
            {
                noMoreCheckOutGamesMessageShown = true;
                StartCoroutine(ShowNoMoreCheckOutGamesMessageEnum(true));
            }
            return;
        }
        else
        {
            playerInfo.freeDiamondsTaskLeft--;
        }

        // Restarting by name means a call during the 4-second wait replaces the pending panel,
        // which then appears 4 seconds after the latest call.
        StopCoroutine("RewardFreeDiamondsForCheckingOutGamesEnum");
        StartCoroutine("RewardFreeDiamondsForCheckingOutGamesEnum");
    }

    /// <summary>
    /// Unlike the diamond path, this does not decrement the count. RewardFreeCoinTask decrements
    /// freeCoinTaskLeft for checkOutGames when the delayed coroutine runs.
    /// </summary>
    public void RewardFreeCoinForCheckingOutGames()
    {
        PlayerInfo playerInfo = GameModel.instance.playerInfo;

        int freeCoinRewardsLeft = playerInfo.freeCoinTaskLeft[(int)FreeCoinsTaskType.checkOutGames];
        print("checkOutGamesFreeCoinRewardsLeft:" + freeCoinRewardsLeft);
        if (freeCoinRewardsLeft <= 0)
        {
            if (!noMoreCheckOutGamesMessageShown)
            {
                noMoreCheckOutGamesMessageShown = true;
                StartCoroutine(ShowNoMoreCheckOutGamesMessageEnum(false));
            }
            return;
        }

        StopCoroutine("RewardFreeCoinForCheckingOutGamesEnum");
        StartCoroutine("RewardFreeCoinForCheckingOutGamesEnum");
    }

    IEnumerator ShowNoMoreCheckOutGamesMessageEnum(bool iIsDiamond)
    {
        // Waits 4 seconds, matching the delay of the reward panels on the same paths.
        yield return new WaitForSeconds(4f);
        
        if (iIsDiamond)
        {
            GHTool.CreateAlertPanel(null, null, Localization.GetLocalizedString(eLocalizedStrings.for_tommorow), Localization.GetLocalizedString(eLocalizedStrings.for_tommorow_diamonds));
        }
        else
        {
            GHTool.CreateAlertPanel(null, null, Localization.GetLocalizedString(eLocalizedStrings.for_tommorow), Localization.GetLocalizedString(eLocalizedStrings.for_tommorow_coins));
        }
    }

    IEnumerator RewardFreeDiamondsForCheckingOutGamesEnum()
    {
        yield return new WaitForSeconds(4f);
        ServerVars serverVars = GameModel.instance.serverVars;

        string rewardMessage = Localization.GetLocalizedString(eLocalizedStrings.thank_you_for_playing) + "\n" +
            serverVars.freeDiamondTaskRewardAmount + " " + Localization.GetDiamondString(serverVars.freeDiamondTaskRewardAmount) + "!";

        GHTool.CreateAlertPanel(FreeDiamondsRewardOkayButton, null, Localization.GetLocalizedString(eLocalizedStrings.congratulations), rewardMessage);
    }

    /// <summary>
    /// Diamonds are granted only from the panel's OK callback, since the other callback is null.
    /// They count as Ads income with 8 as the second argument.
    /// </summary>
    void FreeDiamondsRewardOkayButton(PanelScript iPanelScript)
    {
        ServerVars serverVars = GameModel.instance.serverVars;
        GameModel.instance.AddDiamonds(serverVars.freeDiamondTaskRewardAmount, 8f, IncomeType.Ads);
    }

    IEnumerator RewardFreeCoinForCheckingOutGamesEnum()
    {
        yield return new WaitForSeconds(4f);
        RewardFreeCoinTask(FreeCoinsTaskType.checkOutGames);
    }

    /// <summary>
    /// Builds a promotion panel whose title counts days until iTime. Days are the floor of the
    /// total days between iTime and the current time converted to local. 2.7 gives 2 and the "n
    /// days" title; 1.5, 0.3 or a past iTime give 1 or less and the last-day title.
    /// </summary>
    public void RewardPromotionPackage(int iCoins, int iDiamonds, int iHearts, System.DateTime iTime)
    {
        System.DateTime endDate = iTime;
        System.DateTime startDate = GameModel.instance.GetCurrentDateTime();
        System.TimeSpan timeDiff = endDate - startDate.ToLocalTime();
        int days = Mathf.FloorToInt((float)timeDiff.TotalDays);
        string title = string.Empty;

        if (days <= 1)
        {
            title = Localization.GetLocalizedString(eLocalizedStrings.last_day_1) + "\n(" + Localization.GetLocalizedString(eLocalizedStrings.last_day_2) + ")";
        }
        else
        {
            title = Localization.GetLocalizedString(eLocalizedStrings.last_day_1) + "\n(" + Localization.GetLocalizedString(eLocalizedStrings.last_day_3) + " " + days + " " + Localization.GetLocalizedString(eLocalizedStrings.last_day_4) + ")";
        }

        string description = string.Empty;       
        
        // Each positive amount appends its part in the order coins, diamonds, hearts; zero or
        // negative amounts are left out of the text.
        if (iCoins > 0)
        {
            description += iCoins + " " + Localization.GetCoinString(iCoins);
        }
        if (iDiamonds > 0)
        {
            description += (", " + iDiamonds + " " + Localization.GetDiamondString(iDiamonds));
        }
        if (iHearts > 0)
        {
            description += (",\n and " + iHearts + " " + Localization.GetHeartString(iHearts) + "!!\n");
        }

        description += "\n[#fd3130]Tell your friends now!";

        // The amounts are stored on the panel's parameter fields so the shared button handler can
        // grant them; nothing is granted until a button is pressed.
        PanelScript panelScript = GHTool.CreateAlertPanel(RewardPromotionPackageOkayButton, RewardPromotionPackageOkayButton, title, description);
        panelScript.parameter1 = iCoins;
        panelScript.parameter2 = iDiamonds;
        panelScript.parameter3 = iHearts;
    }

    void RewardPromotionPackageOkayButton(PanelScript iPanelScript)
    {
        // Cast back to int. Each positive amount is granted as Crown income, with coins and
        // diamonds passing 5 as the second argument.
        int coins = (int)iPanelScript.parameter1;
        int diamonds = (int)iPanelScript.parameter2;
        int hearts = (int)iPanelScript.parameter3;

        if (coins > 0)
        {
            GameModel.instance.AddCoins(coins, 5f, IncomeType.Crown);
        }
        if (diamonds > 0)
        {
            GameModel.instance.AddDiamonds(diamonds, 5f, IncomeType.Crown);
        }
        if (hearts > 0)
        {
            GameModel.instance.AddHearts(hearts, IncomeType.Crown);
        }
    }
	
    /// <summary>
    /// Decrements freeCoinTaskLeft for the given type first. For the five listed types it then
    /// shows a congratulations panel, and coins are added only when one of that panel's buttons
    /// runs FreeCoinTaskOkayButton. checkOutGames gets the thank-you wording. Any other type only
    /// loses a use.
    /// </summary>
    public void RewardFreeCoinTask(FreeCoinsTaskType iFreeCoinsTaskType)
    {
        PlayerInfo playerInfo = GameModel.instance.playerInfo;
        ServerVars serverVars = GameModel.instance.serverVars;

        playerInfo.freeCoinTaskLeft[(int)iFreeCoinsTaskType]--;


        if (iFreeCoinsTaskType == FreeCoinsTaskType.facebook ||
            iFreeCoinsTaskType == FreeCoinsTaskType.twitter ||
            iFreeCoinsTaskType == FreeCoinsTaskType.checkOutGames ||
            iFreeCoinsTaskType == FreeCoinsTaskType.checkOutVideos ||
            iFreeCoinsTaskType == FreeCoinsTaskType.ghWebsite)
        {
            string rewardMessage = Localization.GetLocalizedString(eLocalizedStrings.reward_statement_1) + " " + serverVars.freeCoinTaskRewardAmount + " " + Localization.GetCoinString(serverVars.freeCoinTaskRewardAmount) + "!";
            if (iFreeCoinsTaskType == FreeCoinsTaskType.checkOutGames)
            {
                rewardMessage = Localization.GetLocalizedString(eLocalizedStrings.thank_you_for_playing) + " " + serverVars.freeCoinTaskRewardAmount + " " + Localization.GetCoinString(serverVars.freeCoinTaskRewardAmount) + "!";
            }
            GHTool.CreateAlertPanel(FreeCoinTaskOkayButton, FreeCoinTaskOkayButton, Localization.GetLocalizedString(eLocalizedStrings.congratulations), rewardMessage);
        }
    }

    void FreeCoinTaskOkayButton(PanelScript iPanelScript)
    {
        ServerVars serverVars = GameModel.instance.serverVars;
        GameModel.instance.AddCoins(serverVars.freeCoinTaskRewardAmount, 15f, IncomeType.Ads);
    }

    /// <summary>
    /// Declining moves to the next task and runs the button logic again.
    /// </summary>
    void FreeCoinPanelNoButtonHandler(PanelScript iPanelScript)
    {
        GetNextFreeCoinTask();
    }

    public void FreeDiamondButtonAction()
    {
        ShowFreeDiamondAds();
    }



    /// <summary>
    /// True for 5 seconds after each NotifyLevelUpPanelShowing call. ShowBossDeathAdsEnum checks it
    /// after its wait and drops the whole decision if it is set.
    /// </summary>
    bool rankUpPanleShowing;
    public void NotifyLevelUpPanelShowing()
    {
        StartCoroutine(rankUpPanleShowingEnum());
    }
    IEnumerator rankUpPanleShowingEnum()
    {
        rankUpPanleShowing = true;
        yield return new WaitForSeconds(5f);
        rankUpPanleShowing = false;
    }

    /// <summary>
    /// After serverVars.bossDeathAdsWait seconds, decides what follows a boss death. With
    /// sessionKillToShowAds = 3: kills 1 and 2 show no ad but may submit a Kiip moment for a cheap
    /// player. Kill 3 forces the ad branch. Kill 4 onward rolls Random.value against
    /// bossDeathShowGHMessagePercentage, and only if that roll fails does a second, independent
    /// roll at the same chance allow a Kiip moment for a cheap player.
    /// </summary>
    public IEnumerator ShowBossDeathAdsEnum()
    {
        ServerVars serverVars = GameModel.instance.serverVars;

        yield return new WaitForSeconds(serverVars.bossDeathAdsWait);

        if(rankUpPanleShowing)
        {
            yield break;
        }
        
        PlayerInfo playerInfo = GameModel.instance.playerInfo;
        bool messageShown = false;

        bool needToShowAds = false;
        bool needToShowKiip = false;
        
        print("GameModel.instance.sessionKillCount:" + GameModel.instance.sessionKillCount);
        
        if (GameModel.instance.sessionKillCount < sessionKillToShowAds)
        {
           	if (playerInfo.IsACheapPlayer())
            {
            	needToShowKiip = true;
            }

            needToShowAds = false;
        }
        else if (GameModel.instance.sessionKillCount == sessionKillToShowAds)
        {
            needToShowAds = true;
        }
        else
        {
            float randomValue = UnityEngine.Random.value;
            print("many session kills: " + randomValue + "  serverVars.bossDeathShowGHMessagePercentage:" + serverVars.bossDeathShowGHMessagePercentage);
            if (randomValue < serverVars.bossDeathShowGHMessagePercentage)
            {
                print("random value show ads");
                needToShowAds = true;
            }
            else
            {
                if (UnityEngine.Random.value < serverVars.bossDeathShowGHMessagePercentage && playerInfo.IsACheapPlayer())
                {
                    needToShowKiip = true;
                }
            }
        }
        
        // Hackers always enter the ad branch, whatever the kill count.
        if(playerInfo.IsHacker())
        {
        	needToShowAds = true;
        }
        
        if (needToShowAds)
        {
            // The rate prompt goes first: when it shows, messageShown blocks the interstitial in
            // this same pass. It needs needToPromptRate, a positive persisted count, no prompt
            // earlier this session, and a level of at least LEVEL_TO_BE_SHOWN_RATE_PANEL.
            if (playerInfo.needToPromptRate && playerInfo.ratePromtCountLeft > 0 && !rateTheGamePromptedInThisSession &&
                playerInfo.level >= GHConst.LEVEL_TO_BE_SHOWN_RATE_PANEL)
            {
                rateTheGamePromptedInThisSession = true;
                playerInfo.ratePromtCountLeft--;
                PromptRateGamePanel();
                messageShown = true;
            }

            print("GameModel.instance.playerInfo.IsACheapPlayer():" + GameModel.instance.playerInfo.IsACheapPlayer());
            print("messageShown:" + messageShown);
            
            // Only players for whom IsACheapPlayer() is true get the boss-death interstitial, and
            // ShowBossDeathAds also skips anyone with a recorded purchase.
            if(GameModel.instance.playerInfo.IsACheapPlayer() )
            {
				if (!messageShown)
	            {
	                messageShown = true;
	                ShowBossDeathAds();
					print("GH: SHOWING BOSS DEATH ADS");
	            }
            }

            
            // Hackers also go through DoHackerAds, which applies its own two-minute cooldown.
            if(playerInfo.IsHacker())
            {
                DoHackerAds();
				print("GH: SHOWING hacker ADS");
			}           
        }
        
        if(needToShowKiip)
		{		
			SubmitKiipMoment();
		}
    }






    /// <summary>
    /// Requests an interstitial only while totalIAPBought is zero.
    /// </summary>
    void ShowBossDeathAds()
    {
		if(GameModel.instance.playerInfo.totalIAPBought > 0)
		{
			return;
		}
		
		ShowInterstitial();
    }
    
    /// <summary>
    /// Counts the video when it is requested, before ShowVideo runs. When the limit is reached it
    /// only logs, whereas the diamond path shows the player an alert.
    /// </summary>
    void ShowFreeCoinAds()
    { 
		if (CanWatchCoinVideo())
		{
			IncrementCoinVideoCount();
			ShowVideo(VideoRewardType.Coins);
			Debug.LogError("reward coins soon: " + GameModel.instance.serverVars.defaultInGameFreeRewardAmount);
		}
		else
		{
			Debug.LogError("can't watch video yet");
		}
		
    }
    
    /// <summary>
    /// Same limit check as the coin path, but a blocked request opens the video_off alert.
    /// </summary>
    void ShowFreeDiamondAds()
    { 
		if (CanWatchDiamondVideo())
		{
			IncrementDiamondVideoCount();
			ShowVideo(VideoRewardType.Diamonds);
			Debug.LogError("reward diamonds soon: " + GameModel.instance.serverVars.freeDiamondTaskRewardAmount);
		}
		else
		{
			GHTool.CreateAlertPanel(null, null, string.Empty, Localization.GetLocalizedString(eLocalizedStrings.video_off));
		}
    }

    public void PromptRateGamePanel()
    {
        GHTool.CreateAlertPanel(RateGamePanelOkButtonHandler, null, Localization.GetLocalizedString(eLocalizedStrings.rategame_1), Localization.GetLocalizedString(eLocalizedStrings.rategame_2));
    }
    
    public void PromptDownLoadTT2()
    {
        GHTool.CreateBattleRunAdPanel(DownloadTT2Handler);
    }

    /// <summary>
    /// Clears needToPromptRate, saves, and records the rated version on the server before leaving
    /// for the store. The store link uses the iOS app id on iPhone or iPad, and the Android app id
    /// otherwise, with a separate link form for the Amazon store.
    /// </summary>
    void RateGamePanelOkButtonHandler(PanelScript iPanelScript)
    {
        PlayerInfo playerInfo = GameModel.instance.playerInfo;
        ServerHandler serverHandler = GameModel.instance.serverHandler;

        playerInfo.needToPromptRate = false;
        GameModel.instance.SaveGame();
        serverHandler.UpdatePlayerLastRatedVersion();

        string address = string.Empty;
        if (GameModel.IsIPhone() || GameModel.IsIPad())
        {
            int appID = GameModel.instance.GetAppStoreAppID();
            address = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=" + appID + "&pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8";
        }
        else if (GameModel.IsAndroid())
        {
            string appID = GameModel.instance.GetAndroidAppID();
            
            if (!GameModel.isAmazonAppStore)
            {
                address = "market://details?id=" + appID;
            }
            else
            {
                address = "http://www.amazon.com/gp/mas/dl/android?p=" + appID;
            }
        }
        Application.OpenURL(address);
    }
	
	void DownloadTT2Handler(PanelScript iPanelScript)
    {
		string address = GameModel.instance.GetTT2GameURL();
		Application.OpenURL(address);
	}

    /// <summary>
    /// Counts the show against the daily cap checked in IfCanDoInGameFreeReward before requesting a
    /// coin video, so the count rises even when the video limit then blocks the video.
    /// </summary>
    public void DoInGameFreeReward()
    {
        GameModel.instance.playerInfo.inGameFreeRewardShowCount++;
        GameModel.instance.adsHandler.ShowFreeCoinAds();
    }



    // some time tester will get in-game free coins multiple times.
    // need to limit it.
    public bool IfCanDoInGameFreeReward()
    {
		// On Android this always reports no.
		if(GameModel.IsAndroid())
		{
			return false;
		}
    
        PlayerInfo playerInfo = GameModel.instance.playerInfo;

        if (GameModel.isTestMode)
        {
            print("session kill count:" + GameModel.instance.sessionKillCount +
                  ", lastIGFRShownKillCount:" + lastIGFRShownKillCount + 
                  ", playerInfo.inGameFreeRewardIgnoreCount:" + playerInfo.inGameFreeRewardIgnoreCount +
                  ", playerInfo.inGameFreeRewardShowCount:" + playerInfo.inGameFreeRewardShowCount);
        }


        // All three checks must pass: level above LEVEL_TO_BE_SHOWN_ADS, at least
        // inGameFreeRewardIgnoreCount kills since lastIGFRShownKillCount, and fewer shows than
        // dailyCheckOutGameFreeCoinCount. Example: 12 session kills, last shown at 5, ignore count
        // 6 gives 12 − 5 = 7 ≥ 6, which passes.
        bool ret = false;
        if (playerInfo.level > GHConst.LEVEL_TO_BE_SHOWN_ADS)
        {
            if (GameModel.instance.sessionKillCount - lastIGFRShownKillCount >= playerInfo.inGameFreeRewardIgnoreCount)
            {
                if (playerInfo.inGameFreeRewardShowCount < GameModel.instance.serverVars.dailyCheckOutGameFreeCoinCount)
                {
                    ret = true;
                }
                else
                {
                    print("GH:daily max prevents flurry");
                }
            }
            else
            {
                print("GH:ignore count prevents flurry");
            }
        }

        return ret;
    }
    
    
	
	/// <summary>
	/// A count is zeroed once more than VIDEO_REFRESH_MINTUES minutes have passed since its
	/// window's first video; a zero count is left alone. Example: first coin video at minute 0 and
	/// fifth at minute 4 block further coin videos, and the first tick after minute 10 resets the
	/// count to 0.
	/// </summary>
	void RefreshRewardVideoCounts()
	{
		PlayerInfo info = GameModel.instance.playerInfo;
		
		if (info.diamondVideoCount > 0)
		{
			if ((System.DateTime.UtcNow - info.diamondVideoStarTime).TotalMinutes > VIDEO_REFRESH_MINTUES)
			{
				info.diamondVideoCount = 0;
			}
		}
		
		if (info.coinVideoCount > 0)
		{
			if ((System.DateTime.UtcNow - info.coinVideoStarTime).TotalMinutes > VIDEO_REFRESH_MINTUES)
			{
				info.coinVideoCount = 0;
			}
		}
	}
	
	public bool CanWatchDiamondVideo()
	{
		return GameModel.instance.playerInfo.diamondVideoCount < MAX_VIDEO_COUNT;
	}
	
	public bool CanWatchCoinVideo()
	{
		return GameModel.instance.playerInfo.coinVideoCount < MAX_VIDEO_COUNT;
	}
	
	/// <summary>
	/// The start time is set only when the count goes from 0 to 1, so the window is anchored to its
	/// first video rather than its latest. IncrementCoinVideoCount works the same way.
	/// </summary>
	void IncrementDiamondVideoCount()
	{
		PlayerInfo info = GameModel.instance.playerInfo;
		info.diamondVideoCount++;
		
		if (info.diamondVideoCount == 1)
		{
			info.diamondVideoStarTime = System.DateTime.UtcNow;
		}
	}
	
	void IncrementCoinVideoCount()
	{
		PlayerInfo info = GameModel.instance.playerInfo;
		info.coinVideoCount++;
		
		if (info.coinVideoCount == 1)
		{
			info.coinVideoStarTime = System.DateTime.UtcNow;
		}
	}
	
	/// <summary>
	/// Returns empty while a video is still allowed. Otherwise it returns the time until the
	/// refresh unlocks videos, which is 10 minutes minus the time since the window's first video:
	/// 7:30 elapsed is passed to GHTool.ShowTimeSpanMinutesSeconds as 2:30.
	/// </summary>
	public string GetDiamondVideoTimeLeftString()
	{
		PlayerInfo info = GameModel.instance.playerInfo;
		string s= string.Empty;
		
		if (!CanWatchDiamondVideo())
		{
			System.TimeSpan timeSpan = System.TimeSpan.FromMinutes(VIDEO_REFRESH_MINTUES) - (System.DateTime.UtcNow - info.diamondVideoStarTime);
			
			s = GHTool.ShowTimeSpanMinutesSeconds(timeSpan);
		}
		
		return s;
	}
	
	/// <summary>
	/// Coin counterpart of GetDiamondVideoTimeLeftString, using coinVideoStarTime.
	/// </summary>
	public string GetCoinVideoTimeLeftString()
	{
		PlayerInfo info = GameModel.instance.playerInfo;
		string s= string.Empty;
		
		if (!CanWatchCoinVideo())
		{
			System.TimeSpan timeSpan = System.TimeSpan.FromMinutes(VIDEO_REFRESH_MINTUES) - (System.DateTime.UtcNow - info.coinVideoStarTime);
			
			s = GHTool.ShowTimeSpanMinutesSeconds(timeSpan);
		}
		
		return s;
	}
}

/*
 * Runs in-app purchases for two store backends, chosen by GameModel.isAmazonAppStore: the Google
 * billing plugin or the Amazon IAP plugin. Start builds the product IDs and starts the chosen
 * store, and OnEnable/OnDisable connect that store's events to the private handlers. A finished
 * purchase goes from a store event into a verification coroutine that posts the receipt to the
 * game server. It then reaches IAPPurchaseApproved, which consumes the product, grants the reward,
 * logs analytics and records the receipt in allStoredReceipts, so the same receipt is not rewarded
 * twice. The class also runs a timed, count-limited purchase promotion whose start time, duration
 * and bonus percentage live in GameModel's server variables.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;


public class IAPHandler : MonoBehaviour 
{
	/// <summary>
	/// Upper bound on the 0.2-second polls in RefreshAmazonUserId, so the wait for a user ID ends
	/// after about 2 seconds (10 × 0.2).
	/// </summary>
	private const int AMZ_MAX_ATTEMPTS = 10;
	
	/// <summary>
	/// While false, InitScript overwrites the cached prices and currency with the values from the
	/// save file.
	/// </summary>
	private bool connectedToStore = false;
	
	//saved IAP item value 
	//these are coming from the server2
	//state variables
	public float[] savedIAPPrice = new float[GHConst.IAP_ITEM_COUNT];
	/// <summary>
	/// Both price arrays are indexed by (int)IAPItem and hold GHConst.IAP_ITEM_COUNT entries.
	/// </summary>
	public string[] savedIAPFormattedPrice = new string[GHConst.IAP_ITEM_COUNT];
	/// <summary>
	/// Set by PurchaseIAP and read only when a reward is granted later in IAPPurchaseApproved, so a
	/// restore or a late verification logs with the note of the most recent purchase request.
	/// </summary>
	private string lastConvertNote = String.Empty;
	
	public string savedIAPCurrencySymbol {get; set;}
	public string savedIAPCurrencyCode {get; set;}
	
	//promotion related
	public int iapPromotionCountLeft{get;set;}
	/// <summary>
	/// Refreshed once a second by IAPPromotionTimer; CheckAndStartRunningIAPPromotionTimer treats a
	/// positive value as a timer that is already running.
	/// </summary>
	public TimeSpan iapPromotionTimeLeft{get;private set;}
	private IAPConvertType lastIAPConvertType;
	
	/// <summary>
	/// True while a server verification request is in flight; RewardIfWWWTimeOut rewards only while
	/// this is still true.
	/// </summary>
	private bool isVerifyingReceipt = false;
	/// <summary>
	/// Set when RewardIfWWWTimeOut has already granted the item, so the verification coroutines
	/// skip their own reward and the player is not paid twice.
	/// </summary>
	private bool forceRewarded = false;
	public bool canDoFirstTimeBonus = false;
	public bool isDoingFirstTimeBonus = false;
	
	
	public bool previousReceiptsStored = false;
	/// <summary>
	/// Used as a set of receipt or order IDs that were already rewarded; every write in this class
	/// stores the value 1.
	/// </summary>
	private Dictionary<string,int> allStoredReceipts = new Dictionary<string, int>();
	/// <summary>
	/// Maps a receipt ID or token to its product ID. The check coroutines fill it, and
	/// RewardIfWWWTimeOut reads it to know which product to grant.
	/// </summary>
	private Dictionary<string,string> receiptToProductIdentifierTable = new Dictionary<string, string>();
	
	/// <summary>
	/// One entry per IAPItem value, filled in Start and sent as the product list to both store
	/// inventory requests.
	/// </summary>
	private string[] allIAPNames = new string[Enum.GetValues(typeof(IAPItem)).Length];
	
	private string[] allServerReceipts;
	private string[] allServerReceiptsIAPIdentifiers;
	
	private bool isProductListReceived = false;
	
	public static int MAX_IAP_COUNT = 50;
		
	// delegate
	public delegate void IAPPromotionStateChangeDelegate(bool iIsOn);
	/// <summary>
	/// Called with true when the promotion timer starts and with false when the promotion ends.
	/// </summary>
	public static IAPPromotionStateChangeDelegate iAPPromotionStateChangeDelegate;
	
	// Amazon variables
	private List<String> amazonIAPAvailable = new List<String>();
	/// <summary>
	/// Set to null while a user ID request is pending and then to the response value; purchase and
	/// verification both need it non-empty.
	/// </summary>
	private string amzUserIdentity = String.Empty;
	private int amzVerifyUserAttempts = 0;
	private bool amzSDKAvailable = false;
	private bool amzWaitingForUserIdResponse = false;
	private AmazonItem amzItemWaitingToPurchase = null;
	
	
	
	/// <summary>
	/// Names are built first because both store paths read allIAPNames: billingSupportedEvent
	/// queries inventory with it and AmazonIAPInit requests item data with it.
	/// </summary>
	void Start() 
	{
		// Casting each index to IAPItem pairs each name with its enum value when the enum values
		// run 0, 1, 2 and so on.
		for (int a = 0; a < allIAPNames.Length; a++)
			allIAPNames[a] = GetIAPName((IAPItem)a);
		
		
		if (!GameModel.isAmazonAppStore) {
			GoogleIAB.init(GameModel.instance.GetAndroidPubKey());
		}
		else {
			StartCoroutine(AmazonIAPInit());
		}
		
	}
	
	/// <summary>
	/// OnDisable removes exactly the set added here, so GameModel.isAmazonAppStore must have the
	/// same value in both calls or the handlers stay subscribed.
	/// </summary>
	void OnEnable()
	{
		if (!GameModel.isAmazonAppStore) {
			// Listen to all events for illustration purposes
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent +=purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}
		else {
			AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEventAmazon;
			AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEventAmazon;
			AmazonIAPManager.purchaseFailedEvent += purchaseFailedEventAmazon;
			AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEventAmazon;
			AmazonIAPManager.purchaseUpdatesRequestFailedEvent += purchaseUpdatesRequestFailedEventAmazon;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEventAmazon;
			AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEventAmazon;
			AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEventAmazon;
		}
		
	}
	
	void OnDisable()
	{
		if (!GameModel.isAmazonAppStore) {
			// Remove all event handlers
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -=purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}
		else {
			AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEventAmazon;
			AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEventAmazon;
			AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEventAmazon;
			AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEventAmazon;
			AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= purchaseUpdatesRequestFailedEventAmazon;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEventAmazon;
			AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEventAmazon;
			AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEventAmazon;
		}
	}
	
	void OnApplicationPause( bool pause ) 
	{
	}
	
	/// <summary>
	/// Loads state from a save file. Cached prices are copied only before a store connection, and
	/// the promotion count is kept only while a promotion is running; otherwise it resets to the
	/// server maximum, so the next promotion starts full.
	/// </summary>
	public void InitScript(SaveFile iSaveFile) 
	{
		if (!connectedToStore) {
			//initialized saved values 
			for (int i=0; i<iSaveFile.savedIAPPrice.Length; i++) 
			{
				savedIAPPrice[i] = iSaveFile.savedIAPPrice[i];
				savedIAPFormattedPrice[i] = iSaveFile.savedIAPFormattedPrice[i];
			}
			
			savedIAPCurrencySymbol = iSaveFile.savedIAPCurrencySymbol;
			savedIAPCurrencyCode = iSaveFile.savedIAPCurrencyCode;
		}
		
		canDoFirstTimeBonus = iSaveFile.canDoFirstTimeBonus;
		isDoingFirstTimeBonus = iSaveFile.isDoingFirstTimeBonus;
		
		// IsIAPPromotionOn reads GameModel's server variables, so those must be loaded before this
		// runs.
		if (IsIAPPromotionOn()) 
			iapPromotionCountLeft = iSaveFile.iapPromotionCountLeft;
		else 
			iapPromotionCountLeft = GameModel.instance.serverVars.iapPromotionMaxCount;
		
		// Saved receipts are merged into the dictionary rather than replacing it, and duplicate
		// IDs collapse into one key.
		if (iSaveFile.allStoredReceipts != null) 
		{
			for (int i=0; i<iSaveFile.allStoredReceipts.Length; i++) 
			{
				allStoredReceipts[iSaveFile.allStoredReceipts[i]] = 1;
			}
		}
		previousReceiptsStored = iSaveFile.previousReceiptsStored;
	}
	
	/// <summary>
	/// Returns the live dictionary itself, so changes made by the caller change this handler's
	/// receipt set.
	/// </summary>
	public Dictionary<string, int> GetAllStoredReceipts()
	{
		return allStoredReceipts;
	}
	
	#region public interface
	
	// Returns a string with any debug message to show on screen...
	public string PurchaseIAP( IAPItem iIAPItem, IAPConvertType iIAPConvertType, string iConvertNote ) 
	{
		lastIAPConvertType = iIAPConvertType;
		lastConvertNote = iConvertNote;
		
			// Compile-time switch; when true, the reward is granted at once without contacting any
			// store.
			const bool TEST_MODE = false;
		
		if( TEST_MODE ) 
		{
			GameModel.instance.statsHandler.LogIAPConvert(lastIAPConvertType, lastConvertNote);
			GameModel.instance.RewardIAP( iIAPItem );
			GameModel.instance.playerInfo.IncrementIAPBought(iIAPItem, GetIAPPrice(iIAPItem));
			
			return( "BUYING IN TEST MODE: iIAPItem" );
		}
		
		string debugMsg = String.Empty;
		
		if (!GameModel.isAmazonAppStore) {
			GoogleIAB.purchaseProduct(GetIAPName(iIAPItem), GameModel.instance.playerInfo.GHID);
		}
		else {
			bool itemFound = false;
			string iapSKU = GetIAPName(iIAPItem);
			foreach (string sku in amazonIAPAvailable) {
				if (sku.Equals(iapSKU)) {
					Debug.Log("GH: Amazon SKU available! Making purchase request for " + iapSKU);
					itemFound = true;
					break;
				}
			}
			// On Amazon, nothing is sent unless the SKU was reported available and a user ID has
			// arrived; otherwise the attempt only logs and the caller gets no callback.
			if (itemFound && amzUserIdentity != null && !amzUserIdentity.Equals(string.Empty)) {
				AmazonIAP.initiatePurchaseRequest(GetIAPName(iIAPItem));
			}
			else {
				Debug.Log("GH: Amazon SKU not available or user ID missing - [SKU:" + iapSKU + "] User: " + amzUserIdentity);
			}
			
		}
		Debug.Log("GH: purchasing:" + GetIAPName(iIAPItem));
		return( debugMsg );
	}
	
	#endregion
	
	/// <summary>
	/// Builds the order IDs in the same order as purchases, so allServerReceipts[i] and
	/// purchases[i] describe the same purchase. Each order ID not in allStoredReceipts is rewarded
	/// as a Restore. For example, purchases [A, B] with stored {A} reward only B, and
	/// IAPPurchaseApproved then stores B.
	/// </summary>
	private void RestoreReceipts(List<GooglePurchase> purchases)
	{
		Debug.Log("GH: restoring receipts");
		int cnt = 0;
		allServerReceipts = new string[purchases.Count];
		foreach (GooglePurchase gp in purchases)
		{
			Debug.Log("GH: purchase (" + cnt + "):" + gp.ToString());
			allServerReceipts[cnt] = gp.orderId;
			cnt++;
		}
		
		if (allServerReceipts!=null)
		{
			for (int i=0;i<allServerReceipts.Length;i++)
			{
				if (!allStoredReceipts.ContainsKey(allServerReceipts[i]))
				{
					lastIAPConvertType = IAPConvertType.Restore;
					Debug.Log("GH: restoring android iap:" + allServerReceipts[i]);
					Debug.Log("GH: restoring android id:" + purchases[i].productId);
					IAPPurchaseApproved(purchases[i].productId, allServerReceipts[i]);
				}
				else
				{
					Debug.Log("GH: don't restore iap:" + allServerReceipts[i] + ", already rewarded");
				}
			}
		}
	}
	
	/// <summary>
	/// Marks every order ID from the store as already rewarded without granting anything, then sets
	/// previousReceiptsStored, so a later restore rewards only newer purchases.
	/// </summary>
	private void StorePreviousReceipts(List<GooglePurchase> purchases)
	{
		Debug.Log("GH: storing receipts");
		int cnt = 0;
		allServerReceipts = new string[purchases.Count];
		foreach (GooglePurchase gp in purchases)
		{
			Debug.Log("GH: purchase (" + cnt + "):" + gp.ToString());
			allServerReceipts[cnt] = gp.orderId;
			cnt++;
		}
		
		Debug.LogError("====StorePreviousReceipts=====");
		if (allServerReceipts!=null)
		{
			for (int i=0;i<allServerReceipts.Length;i++)
			{
				Debug.LogError("allServerReceipts[i]:" + allServerReceipts[i]);
				Debug.LogError("allStoredReceipts length:" + allStoredReceipts.Count);
				// Both branches leave the value 1 for the key, the same result as assigning
				// through the indexer.
				if (allStoredReceipts.ContainsKey(allServerReceipts[i]))
				{
					allStoredReceipts[allServerReceipts[i]] = 1;
				}
				else
				{
					allStoredReceipts.Add(allServerReceipts[i],1);
				}
			}
		}

		previousReceiptsStored = true;
	}
	


	/// <summary>
	/// Runs once per player: it needs canDoFirstTimeBonus and the level threshold, and then clears
	/// canDoFirstTimeBonus. It moves the promotion start to now and swaps in the first-time
	/// percentage, while the duration stays iapPromotionDurationInHours.
	/// </summary>
	public void StartFirstTimeIAPPromotion() 
	{
	    if (canDoFirstTimeBonus && GameModel.instance.playerInfo.level >= GHConst.LEVEL_TO_SHOW_FIRST_TIME_PURCHASE) 
		{
			isDoingFirstTimeBonus = true;
			canDoFirstTimeBonus = false;
			
			GameModel.instance.serverVars.iapPromotionStartTime = GameModel.instance.GetCurrentDateTime();
			GameModel.instance.serverVars.iapPromotionPercentage = GameModel.instance.serverVars.firstTimeBonusPercentage;
			
			CheckAndStartRunningIAPPromotionTimer();
		}
	}

	/// <summary>
	/// A positive iapPromotionTimeLeft means a timer coroutine is already running, so returning
	/// here prevents a second timer.
	/// </summary>
	public void CheckAndStartRunningIAPPromotionTimer() 
	{
		if (iapPromotionTimeLeft.TotalSeconds > 0) 
			return;
		
	
		if (GetIAPPromotionTimeLeft().TotalSeconds > 0 && iapPromotionCountLeft > 0) 
		{
			StartCoroutine(IAPPromotionTimer());
		}
		else 
			isDoingFirstTimeBonus = false;
	}
	
	/// <summary>
	/// Looks only at the time window; NeedToRewardBonusIAP also requires purchases left in the
	/// count.
	/// </summary>
	public bool IsIAPPromotionOn() 
	{
		bool isOn = false;
		
		if (GetIAPPromotionTimeLeft().TotalSeconds > 0) 
			isOn = true;
		
		return isOn;
	}
	
	public float GetIAPPromotionMultiplier() 
	{
		float multiplier = 1;
		if (NeedToRewardBonusIAP()) 
		{
			// The percentage is added to 1, so it is a fraction: a value of 0.5 gives a multiplier
			// of 1.5.
			multiplier = multiplier + GameModel.instance.serverVars.iapPromotionPercentage;
		}
		
		return multiplier;
	}

	public void DecrementIapPromotionCountLeft() 
	{
		iapPromotionCountLeft--;

		// Clamps at zero so repeated calls cannot push the count negative.
		if (iapPromotionCountLeft < 0)
			iapPromotionCountLeft = 0;
		
		print("iapPromotionCountLeft:" + iapPromotionCountLeft);
	}
	
	public bool NeedToRewardBonusIAP() 
	{
		return (iapPromotionCountLeft > 0 && IsIAPPromotionOn());
	}
	
	/// <summary>
	/// Computes start + duration − now, and only once now is past the start; before that it returns
	/// zero. Example: start 10:00, 24 hours, now 12:00 gives 22 hours. After the window ends the
	/// result is negative, and every caller treats anything not above zero as off.
	/// </summary>
	private TimeSpan GetIAPPromotionTimeLeft() 
	{
		GameModel model = GameModel.instance;
		TimeSpan promotionTimeLeft = TimeSpan.FromSeconds(0f);
		if (model.GetCurrentDateTime() > model.serverVars.iapPromotionStartTime) 
		{
			promotionTimeLeft = (model.serverVars.iapPromotionStartTime - model.GetCurrentDateTime() + 
			   (TimeSpan.FromHours(GameModel.instance.serverVars.iapPromotionDurationInHours)));
		}
		
		return promotionTimeLeft;
	}
	
	
	
	/// <summary>
	/// Sends true once, then recomputes the time left each second. When time or count runs out, it
	/// clears the first-time flag and sends false. The loop waits one more second before ending,
	/// and the last value (zero or less) lets CheckAndStartRunningIAPPromotionTimer start a new
	/// timer later.
	/// </summary>
	private IEnumerator IAPPromotionTimer() 
	{
		bool timerOn = true;
		if (iAPPromotionStateChangeDelegate != null) 
		{
			iAPPromotionStateChangeDelegate(true);
		}
		
		while (timerOn) 
		{
			iapPromotionTimeLeft = GetIAPPromotionTimeLeft();
			
		
			if (iapPromotionTimeLeft.TotalSeconds <= 0 || iapPromotionCountLeft <= 0) 
			{
				timerOn = false;
				isDoingFirstTimeBonus = false;
				
				if (iAPPromotionStateChangeDelegate != null) 
				{
					iAPPromotionStateChangeDelegate(false);
				}
			}
			
			yield return new WaitForSeconds(1);
		}
	}
	
	
	#region public query info
	
	/// <summary>
	/// The store product ID is a platform prefix plus the enum name, lowercased on Android. On
	/// Android the rated-R prefix is used only on the Amazon store, and other platforms get an
	/// empty string, which matches no product.
	/// </summary>
	public string GetIAPName(IAPItem iIAPItem) 
	{
		if (GameModel.IsIPhone() || GameModel.IsIPad()) 
		{
			if (GameModel.IsRatedR()) return "com.gartatro.kicktheboss2R." + iIAPItem.ToString();
			return "com.gartatro.kicktheboss2." + iIAPItem.ToString();
		}
		else if (GameModel.IsAndroid()) 
		{
			if (GameModel.IsRatedR() && GameModel.isAmazonAppStore) return "com.gartatro.kicktheboss2Randroid." + iIAPItem.ToString().ToLower();
			return "com.gartatro.kicktheboss2android." + iIAPItem.ToString().ToLower();
		}
		Debug.LogError("Invalid device type at IAPHandler");
		return String.Empty;
		
	}
	
	public float GetIAPPrice(IAPItem iIAPItem)
	{
		// Indexed by enum value, so an IAPItem value of GHConst.IAP_ITEM_COUNT or more is outside
		// the array.
		float iapPrice = savedIAPPrice[(int)iIAPItem];
		return iapPrice;
	}
	
	public string GetIAPFormattedPrice(IAPItem iIAPItem)
	{
		string iapFormattedPrice = savedIAPFormattedPrice[(int)iIAPItem];
		return iapFormattedPrice;
	}
	
	/// <summary>
	/// Maps each coin and diamond item to its server-configured amount; any other item gives 0.
	/// </summary>
	public int GetIAPRewardAmount(IAPItem iIAPItem)
	{
		int rewardAmount = 0;
		ServerVars serverVars = GameModel.instance.serverVars;
		if (iIAPItem == IAPItem.Coins1)
		{
			rewardAmount = serverVars.coins1Amount;
		}
		else if (iIAPItem == IAPItem.Coins2)
		{
			rewardAmount = serverVars.coins2Amount;
		}
		else if (iIAPItem == IAPItem.Coins3)
		{
			rewardAmount = serverVars.coins3Amount;
		}
		else if (iIAPItem == IAPItem.Coins4)
		{
			rewardAmount = serverVars.coins4Amount;
		}
		else if (iIAPItem == IAPItem.Coins5)
		{
			rewardAmount = serverVars.coins5Amount;
		}
		else if (iIAPItem == IAPItem.Coins6)
		{
			rewardAmount = serverVars.coins6Amount;
		}
		else if (iIAPItem == IAPItem.Diamonds1)
		{
			rewardAmount = serverVars.diamonds1Amount;
		}
		else if (iIAPItem == IAPItem.Diamonds2)
		{
			rewardAmount = serverVars.diamonds2Amount;
		}
		else if (iIAPItem == IAPItem.Diamonds3)
		{
			rewardAmount = serverVars.diamonds3Amount;
		}
		else if (iIAPItem == IAPItem.Diamonds4)
		{
			rewardAmount = serverVars.diamonds4Amount;
		}
		else if (iIAPItem == IAPItem.Diamonds5)
		{
			rewardAmount = serverVars.diamonds5Amount;
		}
		else if (iIAPItem == IAPItem.Diamonds6)
		{
			rewardAmount = serverVars.diamonds6Amount;
		}
		
		return rewardAmount;
	}
	
	/// <summary>
	/// Same mapping for the default USD cost; any other item gives 0, which LogIAP then reports as
	/// 0 cents.
	/// </summary>
	public float GetIAPCostInUSD(IAPItem iIAPItem) 
	{
		float iapCost = 0;
		ServerVars serverVars = GameModel.instance.serverVars;
		if (iIAPItem == IAPItem.Coins1)
		{
			iapCost = serverVars.defaultCoins1Cost;
		}
		else if (iIAPItem == IAPItem.Coins2)
		{
			iapCost = serverVars.defaultCoins2Cost;
		}
		else if (iIAPItem == IAPItem.Coins3)
		{
			iapCost = serverVars.defaultCoins3Cost;
		}
		else if (iIAPItem == IAPItem.Coins4)
		{
			iapCost = serverVars.defaultCoins4Cost;
		}
		else if (iIAPItem == IAPItem.Coins5)
		{
			iapCost = serverVars.defaultCoins5Cost;
		}
		else if (iIAPItem == IAPItem.Coins6)
		{
			iapCost = serverVars.defaultCoins6Cost;
		}
		else if (iIAPItem == IAPItem.Diamonds1)
		{
			iapCost = serverVars.defaultDiamonds1Cost;
		}
		else if (iIAPItem == IAPItem.Diamonds2)
		{
			iapCost = serverVars.defaultDiamonds2Cost;
		}
		else if (iIAPItem == IAPItem.Diamonds3)
		{
			iapCost = serverVars.defaultDiamonds3Cost;
		}
		else if (iIAPItem == IAPItem.Diamonds4)
		{
			iapCost = serverVars.defaultDiamonds4Cost;
		}
		else if (iIAPItem == IAPItem.Diamonds5)
		{
			iapCost = serverVars.defaultDiamonds5Cost;
		}
		else if (iIAPItem == IAPItem.Diamonds6)
		{
			iapCost = serverVars.defaultDiamonds6Cost;
		}
		
		return iapCost;
	}
	
	#endregion
	
	#region private handlers 
	
	/// <summary>
	/// The shared reward path for Google, Amazon, restore and timeout calls. It consumes the
	/// product with the Google billing plugin, clears the backup and ends the first-time bonus. It
	/// grants the item whose GetIAPName equals the product ID and always stores the receipt at the
	/// end, even when no item matched. The analytics business event is sent only when a validation
	/// receipt longer than one character is passed, which only the Android check path does.
	/// </summary>
	private void IAPPurchaseApproved(string iProductIdentifier, string iIAPReceipt, string iValidationReceipt = "", string iValidationSignature = "") 
	{
		print("GH: test purchase approved");
		
		GoogleIAB.consumeProduct(iProductIdentifier);
			
		ClearBackupIAP();
		canDoFirstTimeBonus = false;
		isDoingFirstTimeBonus = false;
		//saved the purchased item
		IAPItem purchasedIAPItem = IAPItem.Coins1;
		
		bool productValid = false;
		// Compares against names for indexes 0 to GHConst.IAP_ITEM_COUNT − 1, so a product outside
		// that range is treated as not valid.
		for (int i = 0; i < GHConst.IAP_ITEM_COUNT; i++)
		{
			if (iProductIdentifier.Equals(GetIAPName((IAPItem)i))) 
			{
				GameModel.instance.statsHandler.LogIAPConvert(lastIAPConvertType, lastConvertNote);
				purchasedIAPItem = (IAPItem)i;
				GameModel.instance.RewardIAP( purchasedIAPItem );
				GameModel.instance.playerInfo.IncrementIAPBought((IAPItem)i, GetIAPPrice((IAPItem)i));
				
				productValid = true;
				break;
			}
		}
		if (!productValid) 
		{
			Debug.LogError("GH: " + iProductIdentifier + "is not a valid iap");
		}
		
		//Log new business event - is case doing event log with receipt validation key only if there is a signature
		if (iValidationReceipt.Length > 1) {
			LogIAP(purchasedIAPItem, iValidationReceipt, iValidationSignature, lastIAPConvertType.ToString(), lastConvertNote);
		}
		
		SaveIAPReceipt(iIAPReceipt);
	}
	
	// Log new business event - is case doing event log with receipt validation key only if there is a signature
	public void LogIAP(IAPItem iIapItem, string receipt, string signature, string purchaseType, string itemName)
	{
		GameAnalytics.NewBusinessEventGooglePlay("USD", Convert.ToInt32(GetIAPCostInUSD(iIapItem) * 100), purchaseType, itemName, purchaseType, receipt, signature);
		
		string eventName = "IAP.Conversion." + purchaseType;
		if (itemName != null && itemName.Length > 0) 
		{
			eventName = eventName + "." + itemName;
		}
		string designEvent = eventName.Replace(".", ":");
		GameAnalytics.NewDesignEvent(designEvent);
	}
	
	void SaveIAPReceipt(string iIAPReceipt)
	{
		// Indexer assignment, so saving the same receipt twice leaves one entry and never throws.
		allStoredReceipts[iIAPReceipt] = 1;
	}


	/// <summary>
	/// Matches by name: the BankItemID's name is looked up in IAPItem, and Coins1 is returned when
	/// the lookup yields null.
	/// </summary>
	public IAPItem ConvertBankMenuItemToIAPItem(BankItemID iBankItemID)
	{
		IAPItem iapItem = IAPItem.Coins1;
		object newEnum = GHTool.GetEnum (typeof(IAPItem), iBankItemID.ToString());
		if (newEnum != null)
		{
			iapItem = (IAPItem)newEnum;
		}
		return iapItem;
	}
	
	#endregion 
	
	#region BackupiAP
	
	private void SaveBackupIAP( string iProductIdentifier, string iBase64EncodedTransactionReceipt ) 
	{
		// VerifyIAPReceipt places the purchase data and signature in these two slots;
		// ClearBackupIAP empties them once verification ends.
		GameModel.instance.playerInfo.backupIAPProductIdentifier = iProductIdentifier;
		GameModel.instance.playerInfo.backupIAPBase64EncodedTransactionReceipt = iBase64EncodedTransactionReceipt;
	}
	
	private void ClearBackupIAP() 
	{
		GameModel.instance.playerInfo.backupIAPProductIdentifier = String.Empty;
		GameModel.instance.playerInfo.backupIAPBase64EncodedTransactionReceipt = String.Empty;
	}
	
	public void VerifyBackupIAP() 
	{
		Debug.Log("GH: tofix - if restoring works then take out verify backupIAP altogether");
	}
	
	#endregion
	
	
	// ========================================  IAP SOMETHING ==============================
	
	private IEnumerator RewardIfWWWTimeOut(object iIAPReceipt) {
		yield return new WaitForSeconds(20);
		if (isVerifyingReceipt) 
		{
			forceRewarded = true;
			isVerifyingReceipt = false;
			IAPPurchaseApproved(receiptToProductIdentifierTable[(string)iIAPReceipt], (string)iIAPReceipt);
			print("GH: forced to reward iap by 20-sec force rewarding");
		}
	}
	
	/// <summary>
	/// Parses the Google purchase JSON. It uses purchaseToken as the receipt ID (orderID only when
	/// there is no purchaseToken) and productId as the product, saves a backup, then starts the
	/// server check.
	/// </summary>
	private void VerifyIAPReceipt(string iData, string iSignature)
	{
		Debug.Log("GH: iData:" + iData);
		Debug.Log("GH: isignature:" + iSignature);
		SaveBackupIAP( iData, iSignature );
		
	    Hashtable hashTable = MiniJSONOld.jsonDecode(iData) as Hashtable;
		Debug.Log("GH:====Printing ordersHasTable====");
	    foreach (string key in hashTable.Keys) {
        	Debug.Log("GH:" + key + ":" + hashTable[key].ToString());
    	}
	    
		Debug.Log("GH:=========== order id:" + hashTable["purchaseToken"].ToString());
	    
		
		string orderId = string.Empty;
		if( hashTable.ContainsKey("purchaseToken")) {
			orderId = hashTable["purchaseToken"].ToString();
		}
		else if (hashTable.ContainsKey("orderID")) {
			orderId = hashTable["orderID"].ToString();
		}
		
		Debug.Log("GH:=========== product id:" + hashTable["productId"].ToString());
		string productId = string.Empty;
		if (hashTable.ContainsKey("productId")) {
			productId = hashTable["productId"].ToString();
		}
		Debug.Log("GH: verifying:" + productId + "\n order id:" + orderId);
		StartCoroutine(CheckIAPReceiptEnumAndroid(iData,iSignature,productId,orderId));
	}
	// coroutine
	private IEnumerator CheckIAPReceiptEnumAndroid(string iData, string iSignature, string iProductID, string iOrderID) 
	{
		// The mapping is recorded before the duplicate check so a timeout reward can still find
		// the product for this ID.
		receiptToProductIdentifierTable[iOrderID] = iProductID;//set the receipt id - iAPTransaction product identifier table 
	
		if (allStoredReceipts.ContainsKey(iOrderID)) 
	    {
			Debug.Log("GH: Receipt has been redeemed before:" + iOrderID);
			//redundant receipts will be thrown away
			yield break;
		}
		bool needToReward = false;
		// With no server URL or no connection, the purchase is rewarded without verification.
		if (GameModel.instance.serverHandler.baseGHServerURL == string.Empty || !GameModel.instance.serverHandler.isConnectedToGHServer) 
		{
			needToReward = true;
		}
		else 
		{
	        print("GH: Beginning to verify IAP receipt:" + iData);
	
			isVerifyingReceipt = true;
			forceRewarded = false;

			string url = GameModel.instance.serverHandler.baseGHServerURL + "android_verify_iap_prime31.php";
			print("GH: url:" + url);
			
			WWWForm form = new WWWForm();
			if (iData != null)
			{
				form.AddField("GHID", GameModel.instance.playerInfo.GHID);
				form.AddField("receiptData", iData);
				form.AddField("productID", iProductID);
				form.AddField("orderID", iOrderID);
				form.AddField("receiptSignature", iSignature);
				form.AddField("isRatedR", GameModel.IsRatedR().ToString());
				
				
				WWW www = new WWW(url, form);
				// Execution resumes here when the request finishes, successfully or with an error.
				yield return www;
				
				bool completeIAP = true;
				
				// Cleared as soon as the reply arrives, so a pending timeout coroutine will not
				// reward as well.
				isVerifyingReceipt = false; //verification in back-end server, let them have the received score
				
				// A network error, an empty body or an unparsable body all leave completeIAP true,
				// so the item is still granted; only a verificationResult of "0" blocks the
				// reward.
				if (www.error == null)
				{
					print ("error == null");
					if(www.text == string.Empty) 
					{
						print("GH: No result on iap check is returned. Still approving...");
						
					}
					else if (MiniJSONOld.jsonDecode(www.text) == null) 
					{
						print("GH: error in parsing the www.text, Probably page missing:" + url);
					}
					else 
					{
						
					    print("GH: getting hashtable:" + www.text);
						Hashtable responseData = MiniJSONOld.jsonDecode(www.text) as Hashtable;
						
						print("GH: Verifying IAP:" + responseData["iapProduct"].ToString());
						print("GH: Verify Log:" + responseData["iapLog"].ToString());
						print("GH Log:" +responseData["ghLog"].ToString());
						
						if (responseData != null)
						{
							if (responseData["verificationResult"].ToString() == "0")
							{
								print("GH: Purchase is done through IAP hack!");
								completeIAP = false;
								
							}
							else {
								print("GH: passed IAP verification!");
							}
						}
						else {
							print("GH: IAP verification page not reacting");
						}
					}
				}
				else {
					print("GH: Can't connect to gh webAPI server. Error:" + www.error);
				}
				if (completeIAP && !forceRewarded) 
				{
					needToReward = true;
				}
			}
			else //missing receipt data
			{
				print("GH: missing IAP data");
			}
		}
	    // Reached on every path that does not stop early, so the backup is cleared whether or not
	    // a reward follows.
	    ClearBackupIAP();
		if (needToReward) 
		{
			IAPPurchaseApproved(iProductID,iOrderID,iData,iSignature);
		}
    }
	
	#region GoogleIAB Event Handlers

	/// <summary>
	/// Signatures are not checked by the plugin here; the signature is posted to the server in
	/// CheckIAPReceiptEnumAndroid instead.
	/// </summary>
	private	void billingSupportedEvent() 
	{
		Debug.Log("GH:billingSupportedEvent");
		
		GoogleIAB.queryInventory( allIAPNames );
		GoogleIAB.setAutoVerifySignatures( false );
	}
	
	void billingNotSupportedEvent( string error ) 
	{
		Debug.Log("GH:billingNotSupportedEvent: " + error );
	}
	
	/// <summary>
	/// Consumes every listed SKU so owned items can be bought again; the purchases list is not
	/// rewarded here.
	/// </summary>
	private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log("GH:queryInventorySucceededEvent");
		
		foreach (GoogleSkuInfo x in skus)
			GoogleIAB.consumeProduct(x.productId);
	}
	
	void queryInventoryFailedEvent( string error ) 
	{
		Debug.Log("GH:queryInventoryFailedEvent: " + error );
	}
	
	/// <summary>
	/// The Google purchase path continues from here into verification and, on success, the reward.
	/// </summary>
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log(string.Format("GH:purchaseCompleteAwaitingVerificationEvent. purchaseData: {0}, signature: {1}", purchaseData, signature ));
		VerifyIAPReceipt(purchaseData, signature);
	}

	void purchaseSucceededEvent( GooglePurchase purchase ) 
	{
		Debug.Log("GH:purchaseSucceededEvent: " + purchase );
	}
	
	void purchaseFailedEvent( string error ) 
	{
		Debug.Log("GH:purchaseFailedEvent: " + error );
	}
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase ) 
	{
		Debug.Log("GH:=========consumePurchaseSucceededEvent: " + purchase );
	}
	
	void consumePurchaseFailedEvent( string error ) 
	{
		Debug.Log ("GH:=========consumePurchaseFailedEvent: " + error);
	}
	#endregion
	
	#region Amazon Event Handlers
	/// <summary>
	/// Clears the ID and sends the request, then polls until onGetUserIdResponseEventAmazon clears
	/// the waiting flag or the attempts run out. The counter is reset afterwards so the next
	/// refresh gets the full count. On timeout the ID stays null and the waiting flag stays true.
	/// </summary>
	private IEnumerator RefreshAmazonUserId()
	{
		amzUserIdentity = null;
		amzWaitingForUserIdResponse = true;
		AmazonIAP.initiateGetUserIdRequest();
		while (amzWaitingForUserIdResponse && amzVerifyUserAttempts < AMZ_MAX_ATTEMPTS) {
			Debug.Log("GH: Amazon User ID: Waiting for response from Amazon (" + (amzVerifyUserAttempts + 1) + ")");
			amzVerifyUserAttempts++;
			yield return new WaitForSeconds(0.2f);
		}
		amzVerifyUserAttempts = 0;
	}
	
	private void VerifyAmazonIAP(AmazonReceipt receipt) 
	{
		Debug.Log("GH: Verifying Amazon IAP Receipt...");
		
		StartCoroutine(CheckIAPReceiptEnumAmazon(receipt));
	}
	
	/// <summary>
	/// Uses the receipt token as the receipt ID. Already-used tokens stop here unless
	/// GameModel.isTestMode is set. A missing token or user ID ends without a reward. No validation
	/// receipt is passed on, so Amazon purchases send no business event.
	/// </summary>
	private IEnumerator CheckIAPReceiptEnumAmazon(AmazonReceipt receipt) 
	{
		receiptToProductIdentifierTable[receipt.token] = receipt.sku;//set the receipt id - iAPTransaction product identifier table 		
		if (!GameModel.isTestMode && allStoredReceipts.ContainsKey(receipt.token)) {
			Debug.Log("GH: Amazon verify: Attempting to use already consumed receipt");
			yield break;
		}
		bool needToReward = false;
		if (GameModel.instance.serverHandler.baseGHServerURL == string.Empty || !GameModel.instance.serverHandler.isConnectedToGHServer) 
		{
			needToReward = true;
		}
		else 
		{
			isVerifyingReceipt = true;
			forceRewarded = false;
	
			string url = GameModel.instance.serverHandler.baseGHServerURL + "amazon_verify_iap_rvs.php";
			print("GH: Amazon verify url: " + url);
			
			WWWForm form = new WWWForm();
			if (receipt.token == null) { //missing receipt
				Debug.Log("GH: Amazon verify: Missing token from receipt");
			}
			else if (amzUserIdentity == null || amzUserIdentity.Equals(string.Empty)) { //missing user ID
				Debug.Log("GH: Amazon verify: Missing Amazon user identity");
			}
			else 
			{
				// Newlines are stripped from the token before escaping, and '+' is turned into %20
				// in both values before they go into the form.
				string encodedToken = WWW.EscapeURL(receipt.token.Replace("\n",string.Empty)).Replace("+", "%20");
				string encodedUserId = WWW.EscapeURL(amzUserIdentity).Replace("+", "%20");
				form.AddField("GHID", GameModel.instance.playerInfo.GHID);
				form.AddField("sku", receipt.sku);
				form.AddField("token", encodedToken);
				form.AddField("type", receipt.type);
				form.AddField("userId", encodedUserId);
				form.AddField("isRatedR", GameModel.IsRatedR().ToString());
				
				
				WWW www = new WWW(url, form);
				yield return www;
				
				bool completeIAP = true;
				
				isVerifyingReceipt = false; //verification in back-end server, let them have the received score
				
				if (www.error == null)
				{
					if(www.text == string.Empty) {
						Debug.Log("GH: Amazon verify: No result from verification");
					}
					else 
					{
						Hashtable responseData = MiniJSONOld.jsonDecode(www.text) as Hashtable;
						if (responseData != null)
						{
							Debug.Log("GH:==========AMAZON: response: " + www.text);
							if (responseData["verificationResult"].ToString() == "0")
							{
								Debug.Log("GH: Amazon verify: Hack in IAP!");
								completeIAP = false;
							}
							else {
								Debug.Log("GH: Amazon verify: Verification passed! Rewarding player");
							}
						}
					}
				}
				else {
					Debug.Log("GH: Amazon verify: Cannot connect to GH server. Error: " + www.error);
				}
				if (completeIAP && !forceRewarded) 
				{
					needToReward = true;
				}
			}
		}
	    ClearBackupIAP();
		if (needToReward) 
		{
			IAPPurchaseApproved(receipt.sku, receipt.token);
		}
	}
	
	void itemDataRequestFailedEventAmazon() 
	{
		Debug.Log("GH:==========itemDataRequestFailedEvent");
		
		string title = Localization.GetLocalizedString("IAPNotAvailable");
		string message = Localization.GetLocalizedString("IAPNotAvailableDesc");
		GHTool.CreateAlertPanel( null,null, title, message);
	}
	
	/// <summary>
	/// SKUs are appended, so a repeated item data response can add duplicates; PurchaseIAP's search
	/// still finds them.
	/// </summary>
	void itemDataRequestFinishedEventAmazon( List<string> unavailableSKUs, List<AmazonItem> availableSKUs ) 
	{
		Debug.Log("GH:==========itemDataRequestFinishedEventAmazon");
		Debug.Log("GH: available SKU count: " + availableSKUs.Count);
		foreach (AmazonItem item in availableSKUs) {
			amazonIAPAvailable.Add(item.sku);
		}
	}
	
	void purchaseFailedEventAmazon( string reason ) 
	{
		Debug.Log("GH:==========purchaseFailedEventAmazon: " + reason);
	}
	
	void purchaseSuccessfulEventAmazon( AmazonReceipt receipt ) 
	{
		Debug.Log("GH:==========purchaseSuccessfulEventAmazon: " + receipt);

		VerifyAmazonIAP(receipt);
	}
	
	void purchaseUpdatesRequestFailedEventAmazon() 
	{
		Debug.Log("GH:==========purchaseUpdatesRequestFailedEventAmazon");
	}
	
	void purchaseUpdatesRequestSuccessfulEventAmazon( List<string> revokedSKUs, List<AmazonReceipt> receipts ) 
	{
		Debug.Log("GH:==========purchaseUpdatesRequestSuccessfulEventAmazon: Receipts available - " + receipts.Count);
	}
	
	void onSdkAvailableEventAmazon( bool available ) 
	{
		Debug.Log("GH:==========AMAZON DEBUG MODE!?!?!?!: " + available);
		// Read by WaitThenPurchase, which does nothing at all while this is false.
		amzSDKAvailable = available;
	}
	
	void onGetUserIdResponseEventAmazon( string userId ) 
	{
		Debug.Log("GH:==========onGetUserIdResponseEventAmazon: " + userId);
		amzUserIdentity = userId;
		amzWaitingForUserIdResponse = false;
	}
	
	/// <summary>
	/// After a 0.2-second delay, buys amzItemWaitingToPurchase only when the SDK is available and a
	/// user ID has arrived; otherwise it shows the localized "not available" alert.
	/// </summary>
	private IEnumerator WaitThenPurchase() {
		yield return new WaitForSeconds(0.2f);
		Debug.Log("GH: amzUserIdentity = " + amzUserIdentity);
		Debug.Log("GH: amzWaitingForUserIdResponse = " + amzWaitingForUserIdResponse);
		if (amzSDKAvailable) 
		{
			if (!amzWaitingForUserIdResponse && amzUserIdentity != null && !amzUserIdentity.Equals(string.Empty)) {
				Debug.Log("GH: Amazon IAP: Purchasing " + amzItemWaitingToPurchase.sku + " for " + amzUserIdentity);
				AmazonIAP.initiatePurchaseRequest(amzItemWaitingToPurchase.sku);
			} else {
				string title = Localization.GetLocalizedString("IAPNotAvailable");
				string message = Localization.GetLocalizedString("IAPNotAvailableDesc");
				GHTool.CreateAlertPanel( null,null, title, message);
			}
		}
	}
	
	/// <summary>
	/// Waits one second, then requests item data and starts the user ID refresh, which run side by
	/// side.
	/// </summary>
	private IEnumerator AmazonIAPInit() {
		yield return new WaitForSeconds(1);
		Debug.Log("GH: Getting all Amazon SKU information...");
		AmazonIAP.initiateItemDataRequest(allIAPNames);
		StartCoroutine(RefreshAmazonUserId());
	}
	#endregion
}

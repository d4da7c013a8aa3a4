/*
 * Holds the game's saved state and build settings in one component that other code reaches through
 * the static instance. Awake either restores currencies, progress, objectives and promotion values
 * from a JSON file in the persistent data folder, or fills default US-dollar prices. It then hands
 * that save record to IAPHandler, resumes any saved promotion and pays out a pending free-coin
 * task. SaveGame builds a new record from the same fields plus IAPHandler's price, bonus and
 * receipt state, and rewrites the file. The Add methods only change the totals; nothing in this
 * class calls SaveGame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

/// <summary>
/// The game's model: settings, the player's currencies and progress, and its handlers. It sits on
/// the "GameModel" object with IAPHandler and AdsHandler and loads the saved game on Awake.
/// </summary>
public class GameModel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it stays null until this component has awoken.
	/// </summary>
	public static GameModel instance;

	// Build settings.
	public static bool isAmazonAppStore = false;
	public static bool isTestMode = false;
	public static string platform = "Android";
	public static bool ratedR = false;
	public static ScreenRatio screenRatio = ScreenRatio.iPad;
	public int appStoreAppID = 0;
	public string androidAppID = "YOUR_ANDROID_APP_ID";
	public string androidPubKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	public string tt2GameURL = "YOUR_BATTLE_RUN_GAME_URL";
	public int levelToHaveBlood = 1;

	public ServerVars serverVars = new ServerVars();
	public PlayerInfo playerInfo = new PlayerInfo();
	public StatsHandler statsHandler = new StatsHandler();
	public ServerHandler serverHandler = new ServerHandler();
	public FontModel fontModel = new FontModel();
	public IAPHandler iAPHandler;
	public AdsHandler adsHandler;

	public float coins;
	public float diamonds;
	public int hearts;
	public int sessionKillCount;
	public Dictionary<string, int> stageSavedVars = new Dictionary<string, int>();
	// Objectives not listed here start as showing; Objective21 waits to be unlocked.
	public Dictionary<ObjectiveID, ObjectiveInfo> objectives = new Dictionary<ObjectiveID, ObjectiveInfo> { { ObjectiveID.Objective21, new ObjectiveInfo { objectiveState = ObjectiveState.Hidden } } };

	/// <summary>
	/// IncludeFields makes System.Text.Json read and write public fields, which it otherwise skips;
	/// ObjectiveInfo, for one, keeps its state in a field.
	/// </summary>
	static JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

	void Awake()
	{
		instance = this;
		iAPHandler = GetComponent<IAPHandler>();
		adsHandler = GetComponent<AdsHandler>();
		// Starts empty so the no-file branch can fill in prices and still pass a record to
		// InitScript.
		SaveFile saveFile = new SaveFile();
		if (File.Exists(GetSaveFilePath()))
		{
			// The loaded dictionaries and playerInfo replace the ones made by the field
			// initializers, including the default objectives entry.
			saveFile = JsonSerializer.Deserialize<SaveFile>(File.ReadAllText(GetSaveFilePath()), jsonOptions);
			coins = saveFile.coins;
			diamonds = saveFile.diamonds;
			hearts = saveFile.hearts;
			playerInfo = saveFile.playerInfo;
			stageSavedVars = saveFile.stageSavedVars;
			objectives = saveFile.objectives;
			serverVars.iapPromotionStartTime = saveFile.iapPromotionStartTime;
			serverVars.iapPromotionPercentage = saveFile.iapPromotionPercentage;
		}
		else
		{
			// A new game starts with the default US prices.
			for (int i = 0; i < GHConst.IAP_ITEM_COUNT; i++)
			{
				// Example: index 0 is Coins1; its USD cost becomes savedIAPPrice[0], and a cost of
				// 0.99 is formatted as "$0.99".
				saveFile.savedIAPPrice[i] = iAPHandler.GetIAPCostInUSD((IAPItem)i);
				saveFile.savedIAPFormattedPrice[i] = "$" + saveFile.savedIAPPrice[i].ToString("0.00");
			}
			saveFile.savedIAPCurrencySymbol = "$";
			saveFile.savedIAPCurrencyCode = "USD";
		}
		iAPHandler.InitScript(saveFile);
		// A promotion saved while running goes on: its timer and the HUD's bonus amounts.
		iAPHandler.CheckAndStartRunningIAPPromotionTimer();
		// A free-coin task whose link was still open when the game closed is rewarded on start-up.
		if (playerInfo.needToRewardFreeCoinTaskOnStartUp)
		{
			// The flag is cleared before the reward is given, so a later save does not carry it
			// into the next start-up.
			playerInfo.needToRewardFreeCoinTaskOnStartUp = false;
			adsHandler.RewardFreeCoinTask(playerInfo.currentFreeCoinsTaskType);
		}
	}

	public static string GetSaveFilePath()
	{
		// persistentDataPath is the platform's writable per-app folder.
		return Path.Combine(Application.persistentDataPath, "SaveFile.json");
	}

	public void SaveGame()
	{
		SaveFile saveFile = new SaveFile();
		saveFile.coins = coins;
		saveFile.diamonds = diamonds;
		saveFile.hearts = hearts;
		saveFile.playerInfo = playerInfo;
		saveFile.stageSavedVars = stageSavedVars;
		saveFile.objectives = objectives;
		saveFile.iapPromotionStartTime = serverVars.iapPromotionStartTime;
		saveFile.iapPromotionPercentage = serverVars.iapPromotionPercentage;
		saveFile.savedIAPPrice = iAPHandler.savedIAPPrice;
		saveFile.savedIAPFormattedPrice = iAPHandler.savedIAPFormattedPrice;
		saveFile.savedIAPCurrencySymbol = iAPHandler.savedIAPCurrencySymbol;
		saveFile.savedIAPCurrencyCode = iAPHandler.savedIAPCurrencyCode;
		saveFile.canDoFirstTimeBonus = iAPHandler.canDoFirstTimeBonus;
		saveFile.isDoingFirstTimeBonus = iAPHandler.isDoingFirstTimeBonus;
		saveFile.iapPromotionCountLeft = iAPHandler.iapPromotionCountLeft;
		// Only the receipt dictionary's keys are saved, as an array; its values are not written.
		saveFile.allStoredReceipts = iAPHandler.GetAllStoredReceipts().Keys.ToArray();
		saveFile.previousReceiptsStored = iAPHandler.previousReceiptsStored;
		File.WriteAllText(GetSaveFilePath(), JsonSerializer.Serialize(saveFile, jsonOptions));
	}

	public static bool IsIPhone()
	{
		// The comparison is exact and case-sensitive, so "iPhone" would not match.
		return platform == "IPhone";
	}

	public static bool IsIPad()
	{
		return platform == "IPad";
	}

	public static bool IsAndroid()
	{
		return platform == "Android";
	}

	public static bool IsRatedR()
	{
		return ratedR;
	}

	public static bool IsHudIPad()
	{
		return screenRatio == ScreenRatio.iPad;
	}

	public bool BelowLevelToHaveBlood()
	{
		// With the default levelToHaveBlood of 1, this is true only at level 0.
		return playerInfo.level < levelToHaveBlood;
	}

	public string GetAndroidPubKey()
	{
		return androidPubKey;
	}

	public int GetAppStoreAppID()
	{
		return appStoreAppID;
	}

	public string GetAndroidAppID()
	{
		return androidAppID;
	}

	public string GetTT2GameURL()
	{
		return tt2GameURL;
	}

	public DateTime GetCurrentDateTime()
	{
		// Returns UTC, so any time compared with it must also be UTC.
		return DateTime.UtcNow;
	}

	// Called only once the store has approved a purchase and its receipt passed the check.
	public void RewardIAP(IAPItem iIAPItem)
	{
		// Example: a reward of 100 and a multiplier of 1.5 give 150; the int cast drops any
		// fraction.
		int amount = (int)(iAPHandler.GetIAPRewardAmount(iIAPItem) * iAPHandler.GetIAPPromotionMultiplier());
		if (iAPHandler.NeedToRewardBonusIAP())
			iAPHandler.DecrementIapPromotionCountLeft();
		// Relies on IAPItem's order: every value up to Coins6 is a coin pack, and every later
		// value is a diamond pack.
		if (iIAPItem <= IAPItem.Coins6)
			adsHandler.ShowCoinRewardPanel(amount, IncomeType.IAP);
		else
			adsHandler.ShowDiamondRewardPanel(amount, IncomeType.IAP);
	}

	// The callers' middle argument does not change the amount added.
	public void AddCoins(float iCoins, float iUnknown, IncomeType iIncomeType)
	{
		// A negative iCoins spends coins, as the coin slot does; the total is not clamped at zero.
		coins += iCoins;
	}

	public void AddCoins(float iCoins, IncomeType iIncomeType)
	{
		AddCoins(iCoins, 0f, iIncomeType);
	}

	public void AddDiamonds(float iDiamonds, float iUnknown, IncomeType iIncomeType)
	{
		diamonds += iDiamonds;
	}

	public void AddHearts(int iHearts, IncomeType iIncomeType)
	{
		hearts += iHearts;
	}

	public bool HasEnoughCoins(int iCoins)
	{
		// The float total is compared with an int price, so 9.5 coins is not enough for 10.
		return coins >= iCoins;
	}

	public int GetStageSavedVar(StageID iStageID, StageSavedVar iVar)
	{
		int value;
		// Keys look like "<StageID>.<StageSavedVar>", built from the enum names; a missing key
		// leaves value at 0.
		stageSavedVars.TryGetValue(iStageID + "." + iVar, out value);
		return value;
	}

	public void SetStageSavedVar(StageID iStageID, StageSavedVar iVar, int iValue)
	{
		stageSavedVars[iStageID + "." + iVar] = iValue;
	}

	public ObjectiveInfo GetObjectiveInfo(ObjectiveID iObjectiveID)
	{
		// Reading an unknown objective adds a new Showing entry, which is then saved with the
		// others.
		if (!objectives.ContainsKey(iObjectiveID))
			objectives[iObjectiveID] = new ObjectiveInfo();
		return objectives[iObjectiveID];
	}

	public void CompleteObjective(ObjectiveID iObjectiveID)
	{
		GetObjectiveInfo(iObjectiveID).objectiveState = ObjectiveState.Completed;
	}

	public void UnlockObjective(ObjectiveID iObjectiveID)
	{
		// Showing is also the state new entries get; this matters mainly for entries that start
		// Hidden, such as Objective21.
		GetObjectiveInfo(iObjectiveID).objectiveState = ObjectiveState.Showing;
	}
}

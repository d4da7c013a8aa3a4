/*
 * Holds one player's saved state as public fields with defaults, plus small checks on it.
 * Purchases raise a count and a running total. The cheat check compares GameModel's current coins
 * and diamonds with the limits in GameModel's ServerVars. A player counts as cheap until spending
 * goes above zero.
 */
using System;

/// <summary>
/// The player's saved progress, counters and purchase history.
/// </summary>
public class PlayerInfo
{
	public string GHID = string.Empty;
	public int level = 1;
	public string backupIAPProductIdentifier = string.Empty;
	public string backupIAPBase64EncodedTransactionReceipt = string.Empty;
	public int battleRunAdCount = 0;
	public bool isFirstDayPlaying = false;
	public DateTime lastDailyRewardReceivedTime = DateTime.MinValue;
	public int freePirateContinueLeft = 0;
	public FreeCoinsTaskType currentFreeCoinsTaskType = FreeCoinsTaskType.facebook;
	public int[] freeCoinTaskLeft = { 1, 1, 1, 1, 1 };
	public bool needToRewardFreeCoinTaskOnStartUp = false;
	public int freeDiamondsTaskLeft = 1;
	public bool needToPromptRate = true;
	public int ratePromtCountLeft = 1;
	public float totalIAPBought = 0;
	public int iapBoughtCount = 0;
	public int inGameFreeRewardShowCount = 0;
	public int inGameFreeRewardIgnoreCount = 0;
	public int diamondVideoCount = 0;
	public DateTime diamondVideoStarTime = DateTime.MinValue;
	public int coinVideoCount = 0;
	public DateTime coinVideoStarTime = DateTime.MinValue;

	/// <summary>
	/// Each purchase adds one to the count and its price to the total, so two buys at 0.99 give
	/// count 2 and total 1.98.
	/// </summary>
	public void IncrementIAPBought(IAPItem iIAPItem, float iPrice)
	{
		iapBoughtCount++;
		totalIAPBought += iPrice;
	}

	public bool IsHacker()
	{
		ServerVars serverVars = GameModel.instance.serverVars;
		return GameModel.instance.coins > serverVars.hackerCoinsLimit || GameModel.instance.diamonds > serverVars.hackerDiamondsLimit;
	}

	/// <summary>
	/// Stays true while totalIAPBought is zero or below, so only a purchase with a positive price
	/// turns it false.
	/// </summary>
	public bool IsACheapPlayer()
	{
		return totalIAPBought <= 0;
	}
}

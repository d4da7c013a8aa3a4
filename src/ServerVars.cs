using System;

/// <summary>
/// Values the game server can tune; the defaults here are the game's own.
/// </summary>
public class ServerVars
{
	public bool isInReview = false;

	public int iapPromotionMaxCount = 1;
	public DateTime iapPromotionStartTime = DateTime.MinValue;
	public float iapPromotionPercentage = 0.5f;
	public float firstTimeBonusPercentage = 1f;
	public float iapPromotionDurationInHours = 24f;

	public int coins1Amount = 1000;
	public int coins2Amount = 2500;
	public int coins3Amount = 6000;
	public int coins4Amount = 14000;
	public int coins5Amount = 32000;
	public int coins6Amount = 90000;
	public int diamonds1Amount = 10;
	public int diamonds2Amount = 25;
	public int diamonds3Amount = 60;
	public int diamonds4Amount = 140;
	public int diamonds5Amount = 320;
	public int diamonds6Amount = 900;

	public float defaultCoins1Cost = 0.99f;
	public float defaultCoins2Cost = 1.99f;
	public float defaultCoins3Cost = 4.99f;
	public float defaultCoins4Cost = 9.99f;
	public float defaultCoins5Cost = 19.99f;
	public float defaultCoins6Cost = 49.99f;
	public float defaultDiamonds1Cost = 0.99f;
	public float defaultDiamonds2Cost = 1.99f;
	public float defaultDiamonds3Cost = 4.99f;
	public float defaultDiamonds4Cost = 9.99f;
	public float defaultDiamonds5Cost = 19.99f;
	public float defaultDiamonds6Cost = 49.99f;

	public int defaultInGameFreeRewardAmount = 100;
	public int freeDiamondTaskRewardAmount = 2;
	public int freeCoinTaskRewardAmount = 100;
	// Measured in wall-clock seconds while the opened link is away.
	public float secondsToRewardFreeCoinTask = 0f;
	public float bossDeathAdsWait = 2f;
	public float bossDeathShowGHMessagePercentage = 0.3f;
	public int dailyCheckOutGameFreeCoinCount = 3;

	// A player holding more than this is taken for a cheater (PlayerInfo.IsHacker).
	public float hackerCoinsLimit = 100000000f;
	public float hackerDiamondsLimit = 1000000f;
}

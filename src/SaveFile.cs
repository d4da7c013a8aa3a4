/*
 * Gathers the whole saved game in one object: currency, hearts, PlayerInfo, per-stage values,
 * objectives, the running promotion, the last known store prices and currency, the first-time
 * bonus state and the stored purchase receipts.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// What GameModel.SaveGame writes as JSON: the player's progress and the purchase state.
/// </summary>
public class SaveFile
{
	public float coins;
	public float diamonds;
	public int hearts;
	public PlayerInfo playerInfo;
	public Dictionary<string, int> stageSavedVars;
	public Dictionary<ObjectiveID, ObjectiveInfo> objectives;
	public DateTime iapPromotionStartTime;
	public float iapPromotionPercentage;

	/// <summary>
	/// Both price arrays are sized by GHConst.IAP_ITEM_COUNT from the start, so a fresh save holds
	/// zeros and nulls in them.
	/// </summary>
	public float[] savedIAPPrice = new float[GHConst.IAP_ITEM_COUNT];
	public string[] savedIAPFormattedPrice = new string[GHConst.IAP_ITEM_COUNT];
	public string savedIAPCurrencySymbol;
	public string savedIAPCurrencyCode;
	public bool canDoFirstTimeBonus = true;
	public bool isDoingFirstTimeBonus;
	public int iapPromotionCountLeft;
	public string[] allStoredReceipts;
	public bool previousReceiptsStored;
}

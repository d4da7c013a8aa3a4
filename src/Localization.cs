/*
 * Looks up display text by key in one built-in English table. Each overload turns its argument
 * into a string key, using the digits of an int and the member name of an enum. When no entry
 * exists, the key itself is returned, so missing text shows as its key instead of failing. The
 * plural helpers use the singular only for exactly 1.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts by key; English only.
/// </summary>
public class Localization
{
	/// <summary>
	/// Mixes named keys with numeric ones that are reached through the int overload; for example,
	/// 12 gives the free-coin video text.
	/// </summary>
	static Dictionary<string, string> english = new Dictionary<string, string>
	{
		{ "IAPNotAvailable", "Store Unavailable" },
		{ "IAPNotAvailableDesc", "Purchases are not available right now. Please try again later." },
		{ "12", "Watch a video for free coins!" },
		{ "13", "Watch a video for free diamonds!" },
		{ "112", "BONUS" },
		{ "116", "Buy now and get extra coins and diamonds" },
		{ "122", "Limited time offer" },
		{ "HUD_Free", "Free" },
		{ "HUD_Offer", "Offer" },
		{ "HUD_Next", "Next in" },
		{ "congratulations", "Congratulations!" },
		{ "reward_statement_1", "You got " },
		{ "reward_statement_2", "!" },
		{ "get_free_coins_1", "Like our Facebook page and get " },
		{ "get_free_coins_2", " for free!" },
		{ "get_free_coins_3", "Follow us on Twitter and get " },
		{ "get_free_coins_4", " for free!" },
		{ "get_free_coins_5", "Free Coins" },
		{ "no_skip", "No, skip" },
		{ "for_tommorow", "Come back tomorrow!" },
		{ "for_tommorow_diamonds", "No more free diamonds today. Come back tomorrow for more!" },
		{ "for_tommorow_coins", "No more free coins today. Come back tomorrow for more!" },
		{ "thank_you_for_playing", "Thanks for checking out our games! Here are" },
		{ "last_day_1", "Special Gift!" },
		{ "last_day_2", "Last day!" },
		{ "last_day_3", "Only" },
		{ "last_day_4", "days left" },
		{ "video_off", "No more videos for now. Please come back later." },
		{ "rategame_1", "Rate This Game" },
		{ "rategame_2", "Enjoying the game? Please take a moment to rate it!" },
		{ "BattleRunAdTitle", "New Game!" },
		{ "BattleRunAdDesc", "Try our new game Battle Run, free to download!" },
		{ "FundingPanelTitle", "Need More Coins?" },
		{ "FundingPanelDesc", "Get a coin pack and keep going!" },
		{ "FundingPanelBuy", "BUY" },
		{ "FundingPanelCheapest", "Cheapest" },
		{ "FundingPanelValue", "Best Value" }
	};

	public static string GetLocalizedString(string iKey)
	{
		string text;
		// Example: "HUD_Free" gives "Free", and an unknown key such as "xyz" comes back unchanged.
		return english.TryGetValue(iKey, out text) ? text : iKey;
	}

	public static string GetLocalizedString(int iIndex)
	{
		return GetLocalizedString(iIndex.ToString());
	}

	public static string GetLocalizedString(eLocalizedStrings iKey)
	{
		return GetLocalizedString(iKey.ToString());
	}

	public static string GetLocalizedString(Language iKey)
	{
		// Language member names match table keys, so Language.HUD_Next returns "Next in".
		return GetLocalizedString(iKey.ToString());
	}

	public static string GetCoinString(float iAmount)
	{
		// The float is compared exactly, so 1.0 gives "coin", while 0 and 1.5 give "coins".
		return iAmount == 1 ? "coin" : "coins";
	}

	public static string GetDiamondString(float iAmount)
	{
		return iAmount == 1 ? "diamond" : "diamonds";
	}

	public static string GetHeartString(int iAmount)
	{
		return iAmount == 1 ? "heart" : "hearts";
	}
}

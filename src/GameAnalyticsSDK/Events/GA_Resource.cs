using GameAnalyticsSDK.Wrapper;
using System;

namespace GameAnalyticsSDK.Events
{
	/// <summary>
	/// Single entry point for resource events, which records currency flowing in (Source) or out
	/// (Sink).
	/// </summary>
	public static class GA_Resource
	{
		/// <summary>
		/// Creates a new resource event.
		/// 1. The player has uses 100 G to buy potions to helth in a game: Source, Buy, G, Potion, Health
		/// 2. The player wons 150 gold on winning an arena battle: Source, Reward, Gold, BattlePrize, Arena
		/// 
		/// Documentation: https://docs.gameanalytics.com/GettingStarted/UnitySDK.html
		/// </summary>
		/// <param name="flowType">
		/// GAResourceFlowType enum for defining which flow direction of the resources
		///  (if the resources are added 'Source' or substracted 'Sink')
		/// </param>
		/// <param id="amount">
		/// The positive amount of game currency (hard or soft) to use. E.g. 10 (not -10).
		/// </param>
		/// <param id="currency">
		/// A string to represent the in-game currency, for example 'gold'. Current limit of 64 unique currency
		/// types.
		/// </param>
		/// <param id="itemType">
		/// Item type category. Each item type can have many ItemIDs.
		/// </param>
		/// <param name="itemId">
		/// ID of the specific item.
		/// </param>
		public static void NewEvent(GAResourceFlowType flowType, String currency, float amount, String itemType, String itemId)
		{
			// Every argument passes through unchanged, so a negative amount or a new currency name
			// reaches the wrapper as given.
			GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
		}
	}
}

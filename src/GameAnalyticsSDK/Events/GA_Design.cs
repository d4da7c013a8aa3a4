using GameAnalyticsSDK.Wrapper;
using System;

namespace GameAnalyticsSDK.Events
{
	/// <summary>
	/// Thin entry points that forward design events to GA_Wrapper.
	/// </summary>
	public static class GA_Design
	{
		/// <summary>
		/// Creates a new design event with a custom event id.
		/// 
		/// Documentation: https://docs.gameanalytics.com/GettingStarted/UnitySDK.html
		/// </summary>
		/// <param id="eventID">
		/// Events should be described by 3 levels separated by ':' (colon)
		/// 
		/// Examples:
		/// 	- 'MonsterKilled'
		/// 	- 'items:weapons:shotgun'
		/// 	- 'Speed:Q1:Car1'
		/// </param>
		/// <param id="eventValue">
		/// Value that should be sent with design event.
		/// </param>
		public static void NewEvent(String eventName, float eventValue)
		{
			CreateNewEvent(eventName, eventValue);
		}

		/// <summary>
		/// Creates a new design event with a custom event id.
		/// 
		/// Documentation: https://docs.gameanalytics.com/GettingStarted/UnitySDK.html
		/// </summary>
		/// <param id="eventID">
		/// Events should be described by 3 levels separated by ':' (colon)
		/// 
		/// Examples:
		/// 	- 'MonsterKilled'
		/// 	- 'items:weapons:shotgun'
		/// 	- 'Speed:Q1:Car1'
		/// </param>
		public static void NewEvent(String eventName)
		{
			CreateNewEvent(eventName, null);
		}

		/// <summary>
		/// Nullable so that an event with no value differs from one with value 0; only null selects
		/// the wrapper call without a value.
		/// </summary>
		private static void CreateNewEvent(String eventName, float? eventValue)
		{
			if (eventValue != null)
				GA_Wrapper.AddDesignEvent(eventName, (float)eventValue);
			else
				GA_Wrapper.AddDesignEvent(eventName);
		}
	}
}

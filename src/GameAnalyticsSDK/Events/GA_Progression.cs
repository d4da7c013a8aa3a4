using GameAnalyticsSDK.Wrapper;
using System;

namespace GameAnalyticsSDK.Events
{
	/// <summary>
	/// Every public overload funnels into CreateEvent, with unused levels passed as null.
	/// </summary>
	public static class GA_Progression
	{
		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">
		/// Info about which progression status (Complete/Fail/Start) that this event should run in.
		/// </param>
		/// <param name="progression01">
		/// Example: In a level based game, this would be the level the player is playing.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		public static void NewEvent(GAProgressionStatus progressionStatus, String progression01)
		{
			// Only the first level is set; levels two and three and the score go as null.
			CreateEvent(progressionStatus, progression01, null, null, null);
		}

		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">
		/// Info about which progression status (Complete/Fail/Start/Undefined) that this event should run in.
		/// </param>
		/// <param name="progression01">
		/// Example: In a level based game, this would be the level the player is playing.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		/// <param name="progression02">
		/// Example: In a level based game, this could be the stage that the player is playing, for levels that are divided into stages.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02)
		{
			// An overload that takes two strings ends in the level-02 string, while a trailing int
			// selects the score overload instead.
			CreateEvent(progressionStatus, progression01, progression02, null, null);
		}

		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">
		/// Info about which progression status (Complete/Fail/Start/Undefined) that this event should run in.
		/// </param>
		/// <param name="progression01">
		/// Example: In a level based game, this would be the level the player is playing.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		/// <param name="progression02">
		/// Example: In a level based game, this could be the stage that the player is playing, for levels that are divided into stages.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		/// <param name="progression03">
		/// Example: In a level based game, this could be the substage a player is playing.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02, String progression03)
		{
			// All three levels are given but no score, so the wrapper call without score is used.
			CreateEvent(progressionStatus, progression01, progression02, progression03, null);
		}

		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">
		/// Info about which progression status (Complete/Fail/Start/Undefined) that this event should run in.
		/// </param>
		/// <param name="progression01">
		/// Example: In a level based game, this would be the level the player is playing.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		/// <param name="score">
		/// A score for this particular event. Should be the score for completing a level.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, int score)
		{
			// The score goes with level one only; levels two and three are null.
			CreateEvent(progressionStatus, progression01, null, null, score);
		}

		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">
		/// Info about which progression status (Complete/Fail/Start/Undefined) that this event should run in.
		/// </param>
		/// <param name="progression01">
		/// Example: In a level based game, this would be the level the player is playing.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		/// <param name="progression02">
		/// Example: In a level based game, this could be the stage that the player is playing, for levels that are divided into stages.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		/// <param name="score">
		/// A score for this particular event. Should be the score for completing a level.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02, int score)
		{
			// The score goes with levels one and two; level three is null.
			CreateEvent(progressionStatus, progression01, progression02, null, score);
		}

		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">
		/// Info about which progression status (Complete/Fail/Start/Undefined) that this event should run in.
		/// </param>
		/// <param name="progression01">
		/// Example: In a level based game, this would be the level the player is playing.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		/// <param name="progression02">
		/// Example: In a level based game, this could be the stage that the player is playing, for levels that are divided into stages.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		/// <param name="progression03">
		/// Example: In a level based game, this could be the substage a player is playing.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		/// <param name="score">
		/// A score for this particular event. Should be the score for completing a level.
		/// E.g. for 'level 5-3', complete('World5','Level5','Stage3', 2000)
		/// </param>
		public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02, String progression03, int score)
		{
			// All levels are set and a score is given; this is the only overload that passes every
			// argument through.
			CreateEvent(progressionStatus, progression01, progression02, progression03, score);
		}

		/// <summary>
		/// A nullable score separates having no score from a score of 0. A score of 0 still goes
		/// through the with-score wrapper call; only null skips it.
		/// </summary>
		private static void CreateEvent(GAProgressionStatus progressionStatus, String progression01, String progression02, String progression03, int? score)
		{
			if (score != null)
				GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, (int) score);
			else
				GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03);
		}
	}
}

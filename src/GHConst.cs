/*
 * Constants shared across the game: tag names that collision code compares against, item and task
 * counts, level thresholds, an off-screen position and a page address.
 */
using UnityEngine;

/// <summary>
/// Game-wide constants: tags, counts, level thresholds and addresses.
/// </summary>
public class GHConst
{
	public const int IAP_ITEM_COUNT = 12;
	/// <summary>
	/// Equals the number of FreeCoinsTaskType values.
	/// </summary>
	public const int FREE_COINT_TASK_TYPE_COUNT = 5;
	public const int LEVEL_TO_SHOW_FIRST_TIME_PURCHASE = 1;
	public const int LEVEL_TO_BE_SHOWN_RATE_PANEL = 1;
	public const int LEVEL_TO_BE_SHOWN_ADS = 0;
	public const string FACEBOOK_PAGE_ADDRESS = "http://www.facebook.com/evtazo";
	public const string TAG_BODY_PART = "BodyPart";
	public const string TAG_WALL = "Wall";
	public static readonly Vector3 POS_OFF_SCREEN = new Vector3(100f, 100f, 0f);
}

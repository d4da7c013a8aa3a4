/// <summary>
/// Five values; that count equals GHConst.FREE_COINT_TASK_TYPE_COUNT.
/// </summary>
public enum FreeCoinsTaskType
{
	facebook,
	twitter,
	ghWebsite,
	checkOutGames,
	checkOutVideos
}

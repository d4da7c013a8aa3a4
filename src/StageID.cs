/// <summary>
/// Names the four stages; a StageScript's stageID holds one of them.
/// </summary>
public enum StageID
{
	Spaceship,
	Arcade,
	CandyShop,
	FastFood
}

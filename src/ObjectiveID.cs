/// <summary>
/// Objectives that GameModel tracks, used as keys in its objectives dictionary.
/// </summary>
public enum ObjectiveID
{
	Objective13,
	Objective15,
	Objective19,
	Objective20,
	Objective21,
	Objective23,
	Objective35,
	Objective36,
	Objective38
}

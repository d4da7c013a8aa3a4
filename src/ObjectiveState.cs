/// <summary>
/// An objective's state; new entries start Showing, while Objective21 starts Hidden.
/// </summary>
public enum ObjectiveState
{
	Hidden,
	Showing,
	Completed
}

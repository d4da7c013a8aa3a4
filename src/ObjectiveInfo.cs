/// <summary>
/// The state of one objective; GameModel keeps one per ObjectiveID.
/// </summary>
public class ObjectiveInfo
{
	public ObjectiveState objectiveState = ObjectiveState.Showing;
}

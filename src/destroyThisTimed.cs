/// <summary>
/// Added at run time to a leftover effect, which sets destroyTime: the timing is AutoDestroyObject's.
/// </summary>
public class destroyThisTimed : AutoDestroyObject
{
}

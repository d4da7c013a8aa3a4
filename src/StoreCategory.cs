/// <summary>
/// An enum with no members: its values come only from casts, default 0.
/// </summary>
public enum StoreCategory
{
}

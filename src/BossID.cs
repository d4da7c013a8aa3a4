/// <summary>
/// The dying boss's ID passed to bossDeathDelegate; it declares no named values.
/// </summary>
public enum BossID
{
}

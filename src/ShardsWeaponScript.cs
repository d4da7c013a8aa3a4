/// <summary>
/// A shard set free by a ShardMakerWeaponScript; it hurts like any weapon. shardCount counts the
/// shards set free so far.
/// </summary>
public class ShardsWeaponScript : WeaponScript
{
	public static int shardCount;
	
	public void addToShardCount()
	{
		shardCount++;
	}
}

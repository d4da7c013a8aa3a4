using UnityEngine;

/// <summary>
/// A weapon that bursts into shards: its shards (inactive objects under it, set free by the
/// subclass) are taken out of its hierarchy so that they outlive it; those never freed go with it.
/// </summary>
public class ShardMakerWeaponScript : WeaponScript
{
	public GameObject[] allShards;
	
	protected override void Awake()
	{
		base.Awake();
		foreach ( GameObject shard in allShards )
		{
			if ( shard != null )
			{
				shard.transform.parent = null;
			}
		}
	}
	
	protected override void OnDestroy()
	{
		foreach ( GameObject shard in allShards )
		{
			if ( shard != null && !shard.active )
			{
				Destroy( shard );
			}
		}
		base.OnDestroy();
	}
}

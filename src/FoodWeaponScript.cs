using UnityEngine;

/// <summary>
/// Food: its first hit on the boss splats one of fruitRemainPrefabs onto the body part (random
/// offset, turn and scale) and the food is gone.
/// </summary>
public class FoodWeaponScript : WeaponScript
{
	public GameObject[] fruitRemainPrefabs;
	public float remainRandomScale = 0.2f;
	public float remainRandomPos = 0.05f;
	
	protected override void OnCollisionEnter( Collision iCollision )
	{
		bool hitBoss = !hasCollided && iCollision.gameObject.tag == GHConst.TAG_BODY_PART;
		base.OnCollisionEnter( iCollision );
		
		if ( hitBoss )
		{
			ShowFruitRemains( fruitRemainPrefabs, theTransform.position, iCollision.gameObject, remainRandomScale, remainRandomPos );
			DestroyWeapon();
		}
	}
	
	protected virtual void ShowFruitRemains( GameObject[] iRemains, Vector3 iPos, GameObject iObjectToAttach, float randomScale, float randomPos )
	{
		if ( iRemains.Length == 0 )
		{
			return;
		}
		
		Vector3 pos = iPos + new Vector3( Random.Range( -randomPos, randomPos ), Random.Range( -randomPos, randomPos ), 0f );
		GameObject remain = PlayScene.instance.InstantiateManagedGO( iRemains[Random.Range( 0, iRemains.Length )], pos, Quaternion.Euler( 0f, 0f, Random.Range( 0f, 360f ) ) );
		remain.transform.localScale *= 1f + Random.Range( -randomScale, randomScale );
		remain.transform.parent = iObjectToAttach.transform;
	}
}

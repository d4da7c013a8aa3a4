/*
 * When the player can pay, charges through the base action and throws three random food weapons;
 * otherwise the current boss plays its need-cash action.
 */
using UnityEngine;

public class FastFoodMenuInsertCoinScript : InsertCoinScript {
	public GameObject[] fastFoodFoodPrefabs;
	public Transform spawnFoodTransform;
	
	public override void InsertCoinAction()
	{
		if(GameModel.instance.HasEnoughCoins(coinChargedAmount))
		{
			base.InsertCoinAction();
			if(fastFoodFoodPrefabs != null && fastFoodFoodPrefabs.Length > 0 && spawnFoodTransform != null)
			{
				for(int i=0;i<3;i++)
				{
					// set position to be |*|
					float angle = 25 * (i-1);
					Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward);
					GameObject g = WeaponManagerHandler.InstantiateWeapon(fastFoodFoodPrefabs[Random.Range(0, fastFoodFoodPrefabs.Length)]);
					g.transform.position = spawnFoodTransform.transform.position + Vector3.left * (i - 1) * 0.32f;
					// Moves by (-0.54 minus current z) along z, so each food ends at z = -0.54
					// after 0.1 s.
					GHTool.MoveBy(g, Vector3.forward * -0.54f - Vector3.forward * g.transform.position.z, 0.1f);
					g.rigidbody.AddForce(rot * Vector3.up * 100, ForceMode.Acceleration);
				}
			}
		}
		else
		{
			PlayScene.instance.GetCurrentBoss().PlayNeedCashAction();	
		}
	}
}

/*
 * Runs the candy shop stage. On start it launches two endless timers: one lobs a gumball bomb at
 * the boss head every 2 to 3 minutes, and one shows the Sato figure for 30 to 44 seconds every 90
 * to 179 seconds. Its handlers spawn candy weapons from buttons. A background candy weapon reports
 * back through HandleWeaponCallback so the background candies are re-enabled.
 */
using UnityEngine;
using System.Collections;

public class CandyShopStageScript : StageScript {
	public GameObject gumballPrefab;
	public GameObject gumballBombPrefab;
	
	public Transform gumballLaunchPosition;
	
	public GameObject candyWeaponPrefab;
	public Transform candyWeaponSpawnPostiion;
	public CandyShopBackgroundCandiesScript bgCandies;
	
	private Vector3 STAGE_POS = new Vector3(0, -0.297f, 0);
	
	public GameObject[] candyPrefabs;
	
	public Transform[] candySpawnPositions;
	
	public CandyShopSatoScript theSato;
	
	/// <summary>
	/// The timers are started before base.Start, and the iPad layout changes are applied after it.
	/// </summary>
	protected override void Start () {
		StartCoroutine(OccasionallySpawnBomb());
		StartCoroutine(OccasionallyShowSato());
		base.Start ();
		
		if(GameModel.screenRatio == ScreenRatio.iPad)
		{
			gameObject.transform.localPosition = STAGE_POS;
			CameraFollowScript c = gameObject.GetComponent<CameraFollowScript>();
			if(c != null)
			{
				// minY is scaled by 1.333 and maxY is set to 1.333, widening the follow range for
				// the taller screen.
				c.minY = c.minY * 1.333f;
				c.maxY = 1.333f;
			}
		}
	}
	
	public void HandleCandyButton()
	{
		StartCoroutine(SpawnCandies());
	}
	
	public void HandleBGCandyButton()
	{
		GameObject g = WeaponManagerHandler.InstantiateWeapon(candyWeaponPrefab);
		CandyShopCandyWeaponScript script = g.GetComponent<CandyShopCandyWeaponScript>();
		// Passing this lets the weapon call HandleWeaponCallback later.
		script.Init(candyWeaponSpawnPostiion.position, 0, this);
	}
	
	public void HandleWeaponCallback()
	{
		bgCandies.Reenable();
	}
	
	/// <summary>
	/// Spawns 15 candies 0.2 s apart, so the last one appears 2.8 s after the first. Spawn points
	/// are cycled round-robin; with 4 points the indices run 0,1,2,3,0,1.
	/// </summary>
	IEnumerator SpawnCandies()
	{
		int amount = 15;
		int spawner = 0;
		for(int i=0;i<amount;i++)
		{
			GameObject candyGO = WeaponManagerHandler.InstantiateWeapon(candyPrefabs[Random.Range(0, candyPrefabs.Length)]);
			candyGO.GetComponent<WeaponScript>().InitWeaponScript(candySpawnPositions[spawner].position, 0);
			spawner++;
			spawner %= candySpawnPositions.Length;
			yield return new WaitForSeconds(0.2f);
		}
		
	}
	
	IEnumerator OccasionallyShowSato()
	{
		while(true)
		{
			// The integer overload of Random.Range excludes its maximum, so waits are whole
			// seconds from 90 to 179 and from 30 to 44.
			yield return new WaitForSeconds(Random.Range(90, 180));
			theSato.ShowSato();
			yield return new WaitForSeconds(Random.Range(30, 45));
			theSato.HideSato();
		}
	}
	
	IEnumerator OccasionallySpawnBomb()
	{
		while(true)
		{
			// The float overload gives 120 to 180 s.
			yield return new WaitForSeconds(Random.Range(2.0f * 60, 3f * 60));
			GameObject gumballGO = WeaponManagerHandler.InstantiateWeapon(gumballBombPrefab);
			CandyShopGumballBomb weaponScript = gumballGO.GetComponent<CandyShopGumballBomb>();
			weaponScript.InitWeaponScript(gumballLaunchPosition.position, 0);
			// add the right force
			Vector3 launchDirection = PlayScene.instance.GetBossHeadTransform().position - gumballGO.transform.position;
			// The force points from the spawn point toward the boss head, normalized so only the
			// random 100 to 200 sets its strength.
			gumballGO.rigidbody.AddForce(launchDirection.normalized * Random.Range(100f, 200f));
		}
	}
	
	public void EjectGumball()
	{
		GameObject gumballGO = WeaponManagerHandler.InstantiateWeapon(gumballPrefab);
		CandyShopGumballWeaponScript weaponScript = gumballGO.GetComponent<CandyShopGumballWeaponScript>();
		
		// eject projectile here
		weaponScript.InitWeaponScript(gumballLaunchPosition.position, 0);
		
		// add the right force
		Vector3 launchDirection = PlayScene.instance.GetBossHeadTransform().position - gumballGO.transform.position;
		// Same aiming as the bomb, but with a wider 100 to 500 strength range.
		gumballGO.rigidbody.AddForce(launchDirection.normalized * Random.Range(100f, 500f));
	}
}

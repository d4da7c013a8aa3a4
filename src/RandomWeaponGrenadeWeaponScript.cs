using UnityEngine;

public class RandomWeaponGrenadeWeaponScript : GrenadeWeaponScript
{
	public GameObject[] spawnablePrefabs = new GameObject[1];	
	
    public override void DoExplosionWithDamage( float iRadius, float iPower, float iUpwardMult, Vector3 iPosition )
    {
		// Spawns a random weapon at the blast point; the delegate is cleared after being passed to
		// it, so the spawned weapon keeps it and this grenade's own destruction does not fire it.
		SpawnWeapon(PrefabToSpawn(), iPosition);
		destroyWeaponDelegate = null;
		base.DoExplosionWithDamage(iRadius, iPower, iUpwardMult, iPosition);
    }
	
	private GameObject PrefabToSpawn() {
		// spawnablePrefabs.Length - 1 since R7 option is not allowed
		int up = spawnablePrefabs.Length - 1;
		// The int Range leaves out up, so the last prefab is never chosen; with one entry only
		// index 0 is used.
		int i = Random.Range(0, up);
		Debug.Log("Spawning prefab " + i);
		return spawnablePrefabs[i];
	}
	
    private WeaponScript SpawnWeapon( GameObject spawnGO, Vector3 iPosition ) 
    {
        WeaponScript weaponScript = null;
        GameObject newWeaponObject = WeaponManagerHandler.InstantiateWeapon(spawnGO);
        
        if ( newWeaponObject != null )
        {
            weaponScript = newWeaponObject.GetComponent<WeaponScript>();
            
			weaponScript.destroyWeaponDelegate += destroyWeaponDelegate;
            weaponScript.InitWeaponScript(iPosition, weaponLevelInInt);
        }
		
		return weaponScript;
    } 
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instantiates weapons and keeps the live ones by WeaponID, oldest first, so that a capped
/// manager can remove the oldest to make room.
/// </summary>
public static class WeaponManagerHandler
{
	private static Dictionary<WeaponID, List<GameObject>> weaponGOs = new Dictionary<WeaponID, List<GameObject>>();
	
	public static GameObject InstantiateWeapon(GameObject iPrefab)
	{
		return InstantiateWeapon(iPrefab, true);
	}
	
	public static GameObject InstantiateWeapon(GameObject iPrefab, Vector3 iPos)
	{
		GameObject weaponGO = InstantiateWeapon(iPrefab, true);
		weaponGO.transform.position = iPos;
		return weaponGO;
	}
	
	public static GameObject InstantiateWeapon(GameObject iPrefab, bool iRegister)
	{
		GameObject weaponGO = Object.Instantiate(iPrefab) as GameObject;
		if (iRegister)
		{
			GetWeaponGOs(weaponGO.GetComponent<WeaponScript>().weaponID).Add(weaponGO);
		}
		return weaponGO;
	}
	
	/// <summary>
	/// Makes room for a new weapon: the oldest live one of that kind is destroyed now instead of
	/// at the end of its iDestroyTime.
	/// </summary>
	public static void RemoveWeaponGO(WeaponID iWeaponID, float iDestroyTime)
	{
		List<GameObject> weapons = GetWeaponGOs(iWeaponID);
		weapons.RemoveAll(weaponGO => !weaponGO);
		if (weapons.Count > 0)
		{
			weapons[0].GetComponent<WeaponScript>().DestroyWeapon();
			weapons.RemoveAt(0);
		}
	}
	
	private static List<GameObject> GetWeaponGOs(WeaponID iWeaponID)
	{
		if (!weaponGOs.ContainsKey(iWeaponID))
		{
			weaponGOs[iWeaponID] = new List<GameObject>();
		}
		return weaponGOs[iWeaponID];
	}
}

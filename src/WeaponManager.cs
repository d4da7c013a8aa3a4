using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every weapon manager: PlayScene selects one and hands it each touch. By default a
/// released touch (tap or swipe) creates the weapon at the touch start and launches it along the
/// swipe. Per-level arrays are indexed by GetWeaponLevel() (0 or 1).
/// </summary>
public class WeaponManager : MonoBehaviour
{
	protected const float MIN_SWIPE_SPEED = 0.15f;
	
	public GameObject weaponPrefab;
	// Index 0 is level one and index 1 level two; 0 or 1 as WeaponLevel.Two == 1.
	public int weaponLevel;
	// A negative cap means unlimited.
	public int[] maximumCount = new int[] { -1, -1 };
	public bool maxCountPreventsCreation;
	public bool registerWeapon = true;
	public float launchForce = 10f;
	public bool tapToAutoAim = true;
	public float[] coolDownClick = new float[2];
	public float[] coolDownAutoFire = new float[2];
	public float coolDownInitialAutoFire;
	
	protected WeaponID weaponID;
	protected int currentWeaponCount;
	protected float coolDownTimer;
	protected float initialAutoFireTimer;
	protected Transform theTransform;
	
	protected virtual void Awake()
	{
		theTransform = transform;
	}
	
	protected virtual void Start()
	{
		// A manager prefab without its weapon takes the one the catalogue keeps for its WeaponID.
		if (weaponPrefab == null)
		{
			weaponPrefab = Resources.Load<GameObject>("Weapons/" + weaponID);
		}
	}
	
	protected virtual void Update()
	{
		coolDownTimer -= Time.deltaTime;
		initialAutoFireTimer -= Time.deltaTime;
	}
	
	public int GetWeaponLevel()
	{
		return weaponLevel;
	}
	
	public virtual void InitWeaponManager(WeaponID iWeaponID)
	{
		weaponID = iWeaponID;
	}
	
	public virtual void DeselectWeaponManager()
	{
		Destroy(gameObject);
	}
	
	public virtual void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		if (iTouchType == TouchType.OnEnded && coolDownTimer <= 0f)
		{
			coolDownTimer = coolDownClick[GetWeaponLevel()];
			CreateWeapon(iTouchedGO, iBeganPos, iEndedPos, launchForce, iTouchType);
		}
	}
	
	protected virtual WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
	{
		int maxCount = maximumCount[GetWeaponLevel()];
		if (maxCount >= 0 && currentWeaponCount >= maxCount)
		{
			if (maxCountPreventsCreation)
			{
				return null;
			}
			WeaponManagerHandler.RemoveWeaponGO(weaponID, weaponPrefab.GetComponent<WeaponScript>().destroyTime);
		}
		GameObject weaponGO = WeaponManagerHandler.InstantiateWeapon(weaponPrefab, registerWeapon);
		WeaponScript weaponScript = weaponGO.GetComponent<WeaponScript>();
		weaponScript.destroyWeaponDelegate += DestroyWeaponHandler;
		currentWeaponCount++;
		weaponScript.InitWeaponScript(iTouchedGO, iBeganPos, (WeaponLevel)GetWeaponLevel());
		LaunchWeapon(weaponScript, iEndedPos - iBeganPos, iLaunchForce, tapToAutoAim);
		return weaponScript;
	}
	
	/// <summary>
	/// A swipe sets the direction; a tap aims at a random point between the boss body and head when
	/// iTapToAutoAim, else the weapon just drops. The speed is always iLaunchForce.
	/// </summary>
	protected virtual void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
	{
		BossScript boss = PlayScene.instance.GetBoss();
		if (iLaunchVector.sqrMagnitude < 0.001f && iTapToAutoAim && boss != null)
		{
			iLaunchVector = (boss.head.transform.position - boss.body.transform.position) * Random.value + boss.body.transform.position - iWeaponScript.transform.position;
		}
		// Weapons fly in the x-y plane; their depth only orders them against the boss.
		iLaunchVector.z = 0f;
		if (iWeaponScript.rigidbody != null)
		{
			iWeaponScript.rigidbody.AddForce(iLaunchVector.normalized * iLaunchForce, ForceMode.VelocityChange);
		}
	}
	
	protected void DestroyWeaponHandler(WeaponScript iWeaponScript)
	{
		currentWeaponCount--;
	}
	
	protected IEnumerator WaitAndEnableDragger(DraggableObject iDraggableObject)
	{
		// A whacked weapon stays undraggable for half a second.
		yield return new WaitForSeconds(0.5f);
		if (iDraggableObject)
		{
			iDraggableObject.isDraggable = true;
		}
	}
}

using System.Collections;
using UnityEngine;

/// <summary>
/// A held gun: the touch places it 0.3 toward the boss head, the finger acts as its grip, a drag
/// auto-fires after coolDownInitialAutoFire, a release fires when manual firing is allowed, each
/// shot costs one ammo, an empty gun reloads, and the release parks the gun off screen.
/// </summary>
public class GunWeaponManager : WeaponManager
{
	private const float PELLET_SPACING = 0.15f;
	
	public bool isGunInFrontOfBoss;
	public bool allowManualFiring = true;
	// Magazine size and reload seconds per level.
	public int[] ammo = new int[] { 8, 8 };
	public float[] reloadTime = new float[] { 1f, 1f };
	public GameObject WeaponTrigger;
	public float TriggerRotation;
	public Transform muzzleTransform;
	public float[] pumpDelay = new float[0];
	public float[] kickDist = new float[0];
	public float[] kickTime = new float[0];
	public GameObject bulletShellPrefab;
	public Transform bulletShellPopTransform;
	
	protected BossScript boss;
	protected bool weaponActive;
	protected float flipScale = 1f;
	protected int ammoRemain;
	protected bool justReloaded;
	protected bool TriggerRotated;
	private bool isReloading;
	private int lastShotFrame;
	private int pelletIndex;
	
	protected override void Start()
	{
		base.Start();
		boss = PlayScene.instance.GetBoss();
		ammoRemain = ammo[GetWeaponLevel()];
		theTransform.position = GHConst.POS_OFF_SCREEN;
	}
	
	public override void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		bool fireProjectile = false;
		justReloaded = false;
		if (!boss)
		{
			boss = PlayScene.instance.GetBoss();
		}
		if (iTouchType == TouchType.OnBegan)
		{
			weaponActive = true;
			Vector3 launcherPos = iBeganPos;
			if (boss != null)
			{
				launcherPos += (boss.head.transform.position - iBeganPos).normalized * 0.3f;
				flipScale = boss.head.transform.position.x < launcherPos.x ? -1f : 1f;
			}
			launcherPos.z = isGunInFrontOfBoss ? -0.54f : -0.48f;
			theTransform.position = launcherPos;
			Vector3 scale = theTransform.localScale;
			theTransform.localScale = new Vector3(flipScale * Mathf.Abs(scale.x), scale.y, scale.z);
			RotateLauncher(iBeganPos - launcherPos);
			initialAutoFireTimer = coolDownInitialAutoFire;
		}
		else if (iTouchType == TouchType.OnMoved)
		{
			RotateLauncher(iEndedPos - theTransform.position);
			if (initialAutoFireTimer <= 0f && coolDownTimer <= 0f)
			{
				fireProjectile = true;
				coolDownTimer = coolDownAutoFire[GetWeaponLevel()];
			}
		}
		else if (allowManualFiring && coolDownTimer <= 0f)
		{
			fireProjectile = true;
			coolDownTimer = coolDownClick[GetWeaponLevel()];
		}
		if (ammoRemain <= 0)
		{
			ReloadGun();
			fireProjectile = false;
		}
		if (fireProjectile)
		{
			ammoRemain--;
			CreateWeapon(iTouchedGO, theTransform.position, iEndedPos, launchForce, iTouchType);
		}
		if (iTouchType == TouchType.OnEnded)
		{
			theTransform.position = GHConst.POS_OFF_SCREEN;
			weaponActive = false;
		}
	}
	
	/// <summary>
	/// The finger is the grip: a shot leaves the gun (iBeganPos) pointing away from the finger
	/// (iEndedPos), which on a tap is toward the boss head. The pellets of one shot leave side by
	/// side, PELLET_SPACING apart, so that they do not hit one another.
	/// </summary>
	protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
	{
		pelletIndex = lastShotFrame == Time.frameCount ? pelletIndex + 1 : 0;
		lastShotFrame = Time.frameCount;
		Vector3 aim = iBeganPos - iEndedPos;
		Vector3 side = new Vector3(-aim.y, aim.x, 0f).normalized * PELLET_SPACING * ((pelletIndex + 1) / 2) * (pelletIndex % 2 == 0 ? 1f : -1f);
		return base.CreateWeapon(iTouchedGO, iBeganPos + side, iBeganPos + side + aim, iLaunchForce, iTouchType);
	}
	
	/// <summary>
	/// Turns the gun along the line of iDirection; its mirroring (flipScale) decides which end of the
	/// line the muzzle faces, so it may be set before or after.
	/// </summary>
	protected void RotateLauncher(Vector3 iDirection)
	{
		float angle = Mathf.Atan2(iDirection.y * Mathf.Sign(iDirection.x), Mathf.Abs(iDirection.x)) * Mathf.Rad2Deg;
		theTransform.rotation = Quaternion.Euler(0f, 0f, angle);
	}
	
	protected void ReloadGun()
	{
		if (!isReloading)
		{
			StartCoroutine(Reload());
		}
	}
	
	private IEnumerator Reload()
	{
		isReloading = true;
		yield return new WaitForSeconds(reloadTime[GetWeaponLevel()]);
		ammoRemain = ammo[GetWeaponLevel()];
		justReloaded = true;
		isReloading = false;
	}
	
	/// <summary>
	/// Working the pump holds the next shot back for iDelay.
	/// </summary>
	protected void DoPump(float iDelay)
	{
		coolDownTimer = Mathf.Max(coolDownTimer, iDelay);
	}
	
	/// <summary>
	/// Recoil: the gun jumps kickDist back toward the grip and returns after kickTime.
	/// </summary>
	protected void DoKick(Vector3 iDirection)
	{
		StartCoroutine(Kick(iDirection.normalized * kickDist[GetWeaponLevel()], kickTime[GetWeaponLevel()]));
	}
	
	private IEnumerator Kick(Vector3 iOffset, float iTime)
	{
		theTransform.position += iOffset;
		yield return new WaitForSeconds(iTime);
		theTransform.position -= iOffset;
	}
	
	protected void PopBulletShell(Vector3 iPos)
	{
		GameObject shell = Instantiate(bulletShellPrefab, iPos, Quaternion.identity) as GameObject;
		if (shell.rigidbody != null)
		{
			shell.rigidbody.velocity = new Vector3(-flipScale * Random.Range(1f, 2f), Random.Range(2f, 3f), 0f);
		}
	}
}

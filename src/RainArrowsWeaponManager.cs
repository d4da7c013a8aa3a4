/*
 * Turns touches into volleys of arrows falling from above. WeaponManagerAction gates firing on two
 * timers. A new touch fires once coolDownTimer is at 0 and re-arms the auto-fire delay. A drag
 * fires only when both the auto-fire delay and the cooldown have run out. While the boss has more
 * than 0 and less than 30 HP, the full per-level count is spread around the camera centre.
 * Otherwise a tenth of the count falls at the touch point. ShootArrows creates the arrows one by
 * one with short random pauses.
 */
using UnityEngine;
using System.Collections;

public class RainArrowsWeaponManager : WeaponManager {

	private GameObject 	touchedGO;
	private Vector3 	touchedPosition;
	private TouchType 	touchtype;
	private bool 		canFire;
	private int 		numOfArrows = 1;
	
	#region Main Methods
	protected override void Start ()
	{
		base.Start();
		// Starting the cooldown at 0 lets the very first tap fire.
		coolDownTimer = 0;
		initialAutoFireTimer = coolDownInitialAutoFire;
	}

	protected override void Update ()
	{
		base.Update();
	}
	#endregion
	
	#region Event Handler	
	public override void WeaponManagerAction( GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType )
	{
		touchedGO = iTouchedGO;
		touchedPosition = iEndedPos;
		touchtype = iTouchType;
		// Reset on every call; only the two branches below can enable firing.
		canFire = false;
		
		if( iTouchType == TouchType.OnBeganTouch && coolDownTimer <= 0 )
		{
			canFire = true;
			// Re-arming the auto-fire delay on a tap keeps a held drag from firing again at once.
			initialAutoFireTimer = coolDownInitialAutoFire;	
			coolDownTimer = coolDownClick[GetWeaponLevel()];
		}
		else if( iTouchType  == TouchType.OnMoved && initialAutoFireTimer <= 0 && coolDownTimer <= 0 )
		{
			canFire = true;
			coolDownTimer = coolDownAutoFire[GetWeaponLevel()];
		}
		
		if (canFire) 
		{
			if (PlayScene.instance.GetCurrentBoss().currentHP < 30f && PlayScene.instance.GetCurrentBoss().currentHP > 0) 
			{
				numOfArrows = maximumCount[GetWeaponLevel()];
				StartCoroutine(ShootArrows(true));
			} else 
			{
				// Integer division: a count of 25 gives 2, which ShootArrows turns into 3 arrows;
				// any count under 10 gives 0, which still drops one arrow.
				numOfArrows = maximumCount[GetWeaponLevel()] / 10;
				StartCoroutine(ShootArrows(false));
			}
		}
	}
	#endregion
	
	#region Public Methods
	public override void InitWeaponManager( WeaponID iWeaponID ) 
	{
		base.InitWeaponManager(iWeaponID);
	}
	
	public override void DeselectWeaponManager()
	{
		base.DeselectWeaponManager();
	}
	#endregion 
	
	#region Private Methods Methods
	protected override WeaponScript CreateWeapon( GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType ) {
		// iBeganPos ignored in this method, there is no launching.
		return base.CreateWeapon(iTouchedGO, iEndedPos, iEndedPos, iLaunchForce, iTouchType);
	}
	
	/// <summary>
	/// The loop runs numOfArrows + 1 times, so a count of 0 still drops one arrow. The count and
	/// the touch are kept as they were when the volley began.
	/// </summary>
	protected IEnumerator ShootArrows(bool center) {
		int arrows = numOfArrows;
		Vector3 position = touchedPosition;
		// Spacing between arrows. Above 20 arrows the step shrinks so the widest offset stays 1.5;
		// for example, 30 arrows give step 0.05 and a last offset of 1.5. Up to 20 arrows, the
		// widest offset is at most 1.0.
		float step = 0.05f;
		if (arrows > 20) 
		{
			step = 1.5f/arrows;
		}
		
		for(int i = 0; i <= arrows; i++){
			
			// In frenzy mode the arrows alternate left and right around the camera center.
			Vector3 centerPosition;
			if (center) 
			{
				centerPosition = PlayScene.instance.mainCamera.transform.position;
				centerPosition.z = position.z;
				// Even indexes go left and odd go right, with index 0 at the centre. Offsets grow
				// with i, so the volley widens as it falls.
				if (i%2 == 0) 
				{
					centerPosition.x = centerPosition.x + i * step * -1;
				}
				else 
				{
					centerPosition.x = centerPosition.x + i * step;
				}
			}
			else 
			{
				centerPosition = position;
			}
			
			CreateWeapon(touchedGO, centerPosition, centerPosition, 0.0f, touchtype);
			// Pauses a random time between 0.05 and MIN_SWIPE_SPEED seconds before the next arrow.
			yield return new WaitForSeconds(Random.Range(0.05f, MIN_SWIPE_SPEED));
		}		
	}
	#endregion
}

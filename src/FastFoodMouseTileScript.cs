/*
 * A floor tile that opens on its first click and then periodically shows a mouse that can be
 * clicked to release a mouse weapon. While open, Update alternates two countdowns: showMouseTimer
 * until the mouse appears, then mouseShownTime until it hides and a new wait is drawn. A click
 * during a showing spawns the weapon, hides the mouse and turns clicks off until that showing's
 * countdown ends.
 */
using UnityEngine;

public class FastFoodMouseTileScript : StageObjectScript {
	protected bool isOpen;
	public GameObject openTile;
	public GameObject closeTile;
	public GameObject mouseInTile;
	public GameObject partToEnable;
	
	protected float mouseShowTimer;
	protected bool isShowingMouse;
	
	public GameObject mousePrefab;
	
	public AudioClip tileOpenSound;
	
	public float timeBetweenShowMouse = 10f;
	public float randomExtraTimeBetweenShowMouse = 3f;
	public float mouseShownTime = 3.5f;
	protected float showMouseTimer = 10f;
	
	protected override void Update ()
	{
		base.Update();
		if(isOpen)
		{
			if(! isShowingMouse)
			{
				
				showMouseTimer -= Time.deltaTime;	
				if(showMouseTimer <= 0f)
				{
					isShowingMouse = true;
					if(mouseInTile != null)
					{
						mouseInTile.renderer.enabled = true;
					}
					mouseShowTimer = mouseShownTime;
				}
			}
			else
			{
				mouseShowTimer -= Time.deltaTime;
				if(mouseShowTimer <= 0f)
				{
					if(mouseInTile != null)
					{
						mouseInTile.renderer.enabled = false;
					}
					// The wait is timeBetweenShowMouse plus a uniform offset in
					// ±randomExtraTimeBetweenShowMouse; the defaults give 7 to 13 s.
					showMouseTimer = timeBetweenShowMouse + (Random.value - 0.5f) * 2f * randomExtraTimeBetweenShowMouse;
					isShowingMouse = false;
					canClick = true;
				}
			}
		}
	}
	
	protected override void ClickAction(Vector3 iBeganPos, Vector3 iCurrentPos)
	{
		// The opening click cannot also spawn a mouse, since isShowingMouse is only set by Update
		// once the tile is open.
		if(! isOpen)
		{
			isOpen = true;
			openTile.renderer.enabled = true;
			closeTile.renderer.enabled = false;
			if(tileOpenSound != null)
			{
				GHTool.PlaySound(tileOpenSound, transform.position);
			}
			if(partToEnable != null && partToEnable.GetComponent<StageObjectScript>() != null)
			{
				partToEnable.GetComponent<StageObjectScript>().canClick = true;
				partToEnable.collider.enabled = true;
			}
			// The first mouse wait is drawn on opening, replacing the field's initial 10.
			showMouseTimer = timeBetweenShowMouse + (Random.value - 0.5f) * 2f * randomExtraTimeBetweenShowMouse;
		}
		if(isShowingMouse && mousePrefab != null)
		{
			canClick = false;
			GameObject g = WeaponManagerHandler.InstantiateWeapon(mousePrefab);
			Vector3 pos = transform.position + Vector3.down * 0.1f;
			// The mouse is placed 0.1 below the tile, at the same z used by the mouse weapon.
			pos.z = -0.54f;
			g.transform.position = pos;
			if(mouseInTile != null)
			{
				mouseInTile.renderer.enabled = false;
			}
			
			// Completing objective 19 also unlocks objective 21 if that one is still hidden.
			ObjectiveInfo info = GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective19);
			if(info.objectiveState == ObjectiveState.Showing)
			{
				
				ObjectiveInfo info2 = GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective21);
				if(info2.objectiveState == ObjectiveState.Hidden)
				{
					GameModel.instance.UnlockObjective(ObjectiveID.Objective21);	
				}
				GameModel.instance.CompleteObjective(ObjectiveID.Objective19);	
			}
		}
	}
}

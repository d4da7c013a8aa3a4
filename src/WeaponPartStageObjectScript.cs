using UnityEngine;

/// <summary>
/// A weapon part hidden in the stage: not clickable until another object enables it; a click
/// collects it (partSavedVar set to 1 for the current stage) and hides it.
/// </summary>
public class WeaponPartStageObjectScript : StageObjectScript
{
	public StageSavedVar partSavedVar = StageSavedVar.HallwayWeaponPart;
	
	protected override void Start()
	{
		canClick = false;
	}
	
	protected override void ClickAction( Vector3 iBeganPos, Vector3 iCurrentPos )
	{
		GameModel.instance.SetStageSavedVar( PlayScene.instance.GetCurrentStageID(), partSavedVar, 1 );
		gameObject.SetActive( false );
	}
}

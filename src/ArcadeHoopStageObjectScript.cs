using System.Collections;
using UnityEngine;

/// <summary>
/// The arcade hoop: a boss flown into it hangs there (head held still) for holdTime seconds.
/// </summary>
public class ArcadeHoopStageObjectScript : StageObjectScript
{
	public float holdTime = 2f;
	
	public void AttachBossToHoop()
	{
		StartCoroutine( HoldBoss( PlayScene.instance.GetBoss().head.rigidbody ) );
		GameModel.instance.SetStageSavedVar( StageID.Arcade, StageSavedVar.HallwayLastGoodBundleVersion, 1 );
		PlayScene.instance.GetCurrentStage().GetComponent<ArcadeStageScript>().checkAllMech();
	}
	
	private IEnumerator HoldBoss( Rigidbody iHead )
	{
		iHead.isKinematic = true;
		yield return new WaitForSeconds( holdTime );
		iHead.isKinematic = false;
	}
}

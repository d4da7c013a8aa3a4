/*
 * The arcade stage controller. It keeps the score in a saved stage variable and shows it as six
 * digits on scoreboard. It also owns the flag that coin machines check before starting, respawns a
 * basketball, and completes objectives. The machine scripts call arcadeUpdateScore and
 * checkAllMech after they act; checkAllMech completes its objective only when four saved variables
 * are all 1.
 */
using UnityEngine;
using System.Collections;

public class ArcadeStageScript : StageScript {
	
	public GameObject scoreboard;
	public GameObject basketball;
	public int maxScore=999999;
	private int ObjectiveScore= 200;
	
	public float basketballDelaySpawn=60;
	
	private Vector3 STAGE_POS= new Vector3(0,-0.333F,0);
	
	protected bool allowMachine=true;
	protected GameObject ballGO;
	
	protected override void Awake(){
		base.Awake();
	}
	
	protected override void Start () {
		base.Start ();
		
		// At the iPad ratio the stage is lowered by a third of a unit and the camera's vertical
		// limits are scaled to match.
		if(GameModel.screenRatio == ScreenRatio.iPad){
			gameObject.transform.localPosition= STAGE_POS;
			CameraFollowScript cameraFollowScript= gameObject.GetComponent<CameraFollowScript>();
			if(cameraFollowScript!=null){				
				cameraFollowScript.minY=cameraFollowScript.minY*1.333F;
				cameraFollowScript.maxY=1.333F;
			}
		}
		
		// Adding 0 just draws the saved score on the scoreboard at load.
		arcadeUpdateScore(0);
		
		StartCoroutine(runBasketball());
	}

	public void arcadeUpdateScore(int num){
		int score= GameModel.instance.GetStageSavedVar(StageID.Arcade,StageSavedVar.PlaygroundSeasawPartCollect);
		// Once the score is at or above maxScore it stops growing. A score of 200 shows as 000200;
		// PadLeft never trims longer numbers.
		if(score<maxScore)score+=num;
		if(scoreboard!=null && scoreboard.GetComponent<tk2dTextMesh>()!=null){
			scoreboard.GetComponent<tk2dTextMesh>().kerning=true;
			scoreboard.GetComponent<tk2dTextMesh>().text= score.ToString().PadLeft(6,'0');
			scoreboard.GetComponent<tk2dTextMesh>().Commit();
		}
		GameModel.instance.SetStageSavedVar(StageID.Arcade,StageSavedVar.PlaygroundSeasawPartCollect, score);
		
		if(GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective36).objectiveState==ObjectiveState.Showing && score >=ObjectiveScore){
			GameModel.instance.CompleteObjective(ObjectiveID.Objective36);
		}
		
	}
	
	public virtual bool canTurnOnMachine(){
		return allowMachine;
	}
	public virtual void disableMachine(){
		allowMachine=false;
	}
	public virtual void enableMachine(){
		allowMachine=true;
	}
	
	private IEnumerator runBasketball(){
		while(gameObject.active){
		

			// After every basketballDelaySpawn seconds, a new ball is made only if the last one is
			// gone; Unity compares destroyed objects equal to null.
			yield return new WaitForSeconds(basketballDelaySpawn);
			
			if(basketball!=null && ballGO==null){
				ballGO= Instantiate(basketball, defaultSpawnPos, Quaternion.identity) as GameObject;
				
				if(ballGO!=null)ballGO.transform.parent=transform;
				
			}
		}
	}
	
	public void checkAllMech(){
		if(GameModel.instance.GetStageSavedVar (StageID.Arcade,StageSavedVar.PlaygroundTestPylonFlicked)==1
		  && GameModel.instance.GetStageSavedVar (StageID.Arcade,StageSavedVar.HallwayWeaponPart)==1
		  && GameModel.instance.GetStageSavedVar (StageID.Arcade,StageSavedVar.HallwayLastGoodBundleVersion)==1
		  && GameModel.instance.GetStageSavedVar (StageID.Arcade,StageSavedVar.ArcadePinBallMech)==1
		   ){
			if(GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective35).objectiveState==ObjectiveState.Showing){
				GameModel.instance.CompleteObjective(ObjectiveID.Objective35);
			}
		}
	}

}

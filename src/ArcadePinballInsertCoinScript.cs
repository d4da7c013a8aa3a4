/*
 * A coin slot for a pinball machine. A paid insert raises the flippers for useTime seconds and
 * then lowers them. machineIsOn blocks a second coin during a run. The stage's machine flag is
 * cleared when a run starts and set again in endGame.
 */
using UnityEngine;
using System.Collections;

public class ArcadePinballInsertCoinScript : InsertCoinScript {
	
	public GameObject flippers;
	public GameObject screenOn;
	public float useTime= 30;
	
	protected bool machineIsOn;
	protected GameObject pinballGO;
	protected ArcadeStageScript stageScript;
	
	
	protected override void Start () {
		base.Start ();
		
	}
	
	protected override void Update () {
		base.Update();

	}
	
	public override void InsertCoinAction(){
		stageScript= PlayScene.instance.GetCurrentStage().GetComponent<ArcadeStageScript>();
		
		// Without enough coins the boss plays its need-cash action, and nothing else changes.
		if(machineIsOn==false && stageScript!=null && stageScript.canTurnOnMachine()){
			if(GameModel.instance.HasEnoughCoins(coinChargedAmount)){
				machineIsOn=true;
				base.InsertCoinAction();
				
				stageScript.disableMachine();
				
				if(GameModel.instance.GetStageSavedVar (StageID.Arcade,StageSavedVar.ArcadePinBallMech)==0)
					GameModel.instance.SetStageSavedVar (StageID.Arcade,StageSavedVar.ArcadePinBallMech,1);
				
				stageScript.checkAllMech();
				
				StartCoroutine(runGame());
			}
			else{
				PlayScene.instance.GetCurrentBoss().PlayNeedCashAction();
			}
		}
	}

	//set flippers up, run for a bit, end game
	protected IEnumerator runGame(){
		if(screenOn!=null && screenOn.GetComponent<tk2dSprite>()!=null){
			// The screen cover is made fully transparent while the game runs and opaque white
			// again in endGame.
			screenOn.GetComponent<tk2dSprite>().color= new Color(0,0,0,0);
		}
		
		if(flippers!=null){
			GHTool.MoveBy(flippers, new Vector3(0,1,0),1);
			// With no flippers assigned, the run skips this wait and ends at once.
			yield return new WaitForSeconds(useTime);
		}
		StartCoroutine(endGame());
		
		yield return null;
	}
	
	protected IEnumerator endGame(){
		
		machineIsOn=false;
		
		stageScript= PlayScene.instance.GetCurrentStage().GetComponent<ArcadeStageScript>();
		if(stageScript!=null){
			stageScript.enableMachine();
		}
		
		if(flippers!=null){
			GHTool.MoveBy(flippers, new Vector3(0,-1,0),1);
			yield return new WaitForSeconds(1);
		}
		if(screenOn!=null && screenOn.GetComponent<tk2dSprite>()!=null){
			screenOn.GetComponent<tk2dSprite>().color= new Color(1,1,1,1);
		}
		
		yield return null;
	}

}

/*
 * Runs a whack-a-mole target that rises and sinks on a timed loop and speeds up with each cycle.
 * Start slides the whole object up into place and parks the mole at min_Y. Update then counts
 * timer down; at zero it calls moveMole to tween the mole up or down, and re-arms timer once the
 * mole arrives. canMove false means the mole is waiting, and direction picks the next tween.
 * Clicks are allowed only from the start of a rise until the mole has sunk again; a click spawns
 * hammer, records a stage variable and asks the stage to recheck its mechanics.
 */
using UnityEngine;
using System.Collections;

public class ArcadeMoleStageObjectScript : StageObjectScript {
	
	public GameObject mole;
	public GameObject hammer;
	public float initialDelay;
	
	protected float delayTime=5f;
	protected float holdTime=2f;
	protected float timer;
	protected bool canMove;
	protected float speed=2f;
	protected float max_Y = 0.17f;
	protected float min_Y = -0.2f;
	protected bool readyToDestroy;
	protected Vector3 orgPos;
	
	protected float speedIncrease= 0.2f;
	protected float maxSpeedIncrease=3;
	protected int reps;
	protected float direction= 1;
	
	protected override void Start () {
		base.Start ();	
		
		transform.parent=PlayScene.instance.GetCurrentStage().transform;
		// The object is shifted down 0.2 and tweened back up by the same amount over 0.5 s, so it
		// ends where it was placed.
		transform.position-=new Vector3(0,0.2F,0);
		GHTool.MoveBy(gameObject, new Vector3(0,0.2F,0), 0.5F);
			
		
		// orgPos is the mole's placed local position, and moveMole's targets are offsets from it.
		orgPos=mole.transform.localPosition;
		mole.transform.localPosition=new Vector3(0,min_Y,0);
		timer=initialDelay;
	}
	
	
	
	protected override void Update () {
		base.Update();
		
		if(timer>0)timer-=Time.deltaTime;	
		// canMove stays true from here until one of the arrival branches below clears it, so a
		// tween is started only once per wait.
		if(timer<=0 && !canMove){
			canMove=true;
			StartCoroutine(moveMole());
			if(direction==1){
				gameObject.GetComponent<StageObjectScript>().canClick=true;
				gameObject.collider.enabled=true;
			}
		}
		
		if(mole.transform.localPosition.y>=max_Y && canMove && direction==1){
		
			// Waits shrink with reps: at reps 5 the factor is 1+5*0.2 = 2, so a 2 s hold times a
			// random 0.7–1.2 becomes 0.7–1.2 s; from reps 10 on, the factor is capped at 3.
			float speedFactor= 1+reps*speedIncrease;
			if(speedFactor>maxSpeedIncrease)speedFactor=maxSpeedIncrease;
			timer= (holdTime*Random.Range(0.7f, 1.2f))/speedFactor;
			canMove=false;
			direction*=-1;
			
		}
		// readyToDestroy keeps this branch from restarting the cycle after prepareToDestroy sinks
		// the mole.
		if(mole.transform.localPosition.y<=min_Y && canMove && direction==-1 && !readyToDestroy){
		
			float speedFactor= 1+reps*speedIncrease;
			if(speedFactor>maxSpeedIncrease)speedFactor=maxSpeedIncrease;
			timer= (delayTime*Random.Range(0.7f, 1.2f))/speedFactor;
			canMove=false;
			direction*=-1;
			
			// reps counts completed up-and-down cycles and grows only here.
			reps++;
			
			gameObject.GetComponent<StageObjectScript>().canClick=false;
			gameObject.collider.enabled=false;
		}
		
	}
	
		
	protected override void ClickAction(Vector3 iBeganPos, Vector3 iCurrentPos){
		base.ClickAction(iBeganPos, iCurrentPos);
		
		if(hammer!=null){
			// The hammer spawns 0.01 toward negative z from this object.
			Instantiate(hammer, transform.position+new Vector3(0,0,-0.01F), Quaternion.identity);
		}
			
		gameObject.GetComponent<StageObjectScript>().canClick=false;
		GameModel.instance.SetStageSavedVar(StageID.Arcade,StageSavedVar.HallwayWeaponPart,1);
		PlayScene.instance.GetCurrentStage().GetComponent<ArcadeStageScript>().checkAllMech();
	}
	
	public virtual void setHit(){
		GHTool.StopAnimation(mole);
		canMove=true;
		// The mole is snapped straight to min_Y and set sinking, also when hit on the way up, so
		// the sink branch in Update runs on the next frame and starts the wait.
		direction=-1;
		mole.transform.localPosition=new Vector3(0,min_Y,0);
	}
	
	public virtual void prepareToDestroy(){
		GHTool.StopAnimation(mole);
		readyToDestroy=true;
		direction=-1;
		StartCoroutine(moveMole());
	}
	
	public virtual void endGame(){
		StartCoroutine(destroyMole());
	}
	
	/// <summary>
	/// Sinks the mole, then the whole object, one second apart, and destroys it two seconds after
	/// the call.
	/// </summary>
	private IEnumerator destroyMole(){
		GHTool.MoveBy(mole,new Vector3(0, -0.2F, 0), 0.5F);
		yield return new WaitForSeconds(1);
		GHTool.MoveBy(this.gameObject,new Vector3(0, -0.2F, 0), 0.5F);
		yield return new WaitForSeconds(1);
		Destroy (this.gameObject);
	}
	
	private IEnumerator moveMole(){
		if(direction==1)GHTool.MoveTo(mole, orgPos+new Vector3(0,max_Y,0), 0.5F, 0, EZAnimation.EASING_TYPE.Spring);
		else GHTool.MoveTo(mole, orgPos+new Vector3(0,min_Y,0), 0.5F, 0, EZAnimation.EASING_TYPE.Spring);
	
		yield return null;
	}

}

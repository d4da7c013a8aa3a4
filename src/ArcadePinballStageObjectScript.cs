/*
 * A pinball flipper that works when clicked directly or through buttonClick. Each flip shows the
 * up sprite for 0.2 s and kicks every rigidbody near hitBox upward. If a boss body part was among
 * them, it also scores, damages the boss and may launch the boss into the hoop. flipped stays true
 * for the whole flip, about 0.4 s, so repeat clicks are dropped. timesFlipped counts scoring
 * flips, and the tenth one forces the hoop throw. makeBossGoInBasket parents the limbs to the head
 * so that one tween moves the whole boss, then restores them.
 */
using UnityEngine;
using System.Collections;

public class ArcadePinballStageObjectScript : StageObjectScript {
	
	public float chanceToAttachHoop= 0.05F;
	public GameObject flipperUp;
	public GameObject flipperDown;
	public Transform hitBox;
	public GameObject hitPS;
	public GameObject hoopObj;
	public AudioClip flipperSound;
	public AudioClip scoreSound;
	public AudioClip flyawaySound;
	
	protected float flytime=1;
	protected float maxSpins=5;
	protected bool flipped;
	protected int timesFlipped;
	
	
	
	protected override void Start () {
		base.Start ();
		
		if(hitBox!=null){
			hitBox.position=new Vector3(hitBox.position.x, hitBox.position.y, -0.5F);
		}
	}
	
		
	protected override void ClickAction(Vector3 iBeganPos, Vector3 iCurrentPos){
		base.ClickAction(iBeganPos, iCurrentPos);
		
		if(flipped==false && flipperUp!=null && flipperDown!=null){
			flipped=true;
			StartCoroutine(flip());
		}
			
	}
	
	
		
	private IEnumerator flip(){
		
		if(flipperSound!=null)GHTool.PlaySound(flipperSound, transform.position);
		
		if(flipperUp==null || flipperDown==null || hitBox==null)yield break;
		
		flipperUp.GetComponent<tk2dSprite>().color= new Color(1,1,1,1);
		flipperDown.GetComponent<tk2dSprite>().color= new Color(0,0,0,0);
		
		bool playHurtAction=false;
		
		// Every collider within 0.5 of hitBox gets the kick: a random sideways acceleration of -50
		// to 49 (the integer Random.Range excludes its maximum) and 400 upward.
		Collider[] colliders= Physics.OverlapSphere(hitBox.position, 0.5f);
		for(int i=0;i<colliders.Length; i++){
			GameObject tempGO= colliders[i].gameObject;
			if(tempGO.tag==GHConst.TAG_BODY_PART)playHurtAction=true;
			
			Rigidbody tempRigidBody= tempGO.rigidbody;
			if(tempRigidBody!=null){
				tempRigidBody.AddForce(Random.Range(-50, 50), 400f, 0, ForceMode.Acceleration);
			}
		}
		// Scoring runs once per flip, however many body parts were touched.
		if(playHurtAction){
			timesFlipped+=1;
			
			if(PlayScene.instance.GetCurrentStage().gameObject.GetComponent<ArcadeStageScript>()!=null)
				PlayScene.instance.GetCurrentStage().gameObject.GetComponent<ArcadeStageScript>().arcadeUpdateScore(2);
			// Records that this mechanic has been used, for the stage's checkAllMech.
			GameModel.instance.SetStageSavedVar(StageID.Arcade,StageSavedVar.PlaygroundTestPylonFlicked,1);
			PlayScene.instance.GetCurrentStage().gameObject.GetComponent<ArcadeStageScript>().checkAllMech();
			
			PlayScene.instance.GetBoss().AttackBoss(10.0f, 3.0f, WoundID.Bruise, WeaponID.None, null);
			if(hitPS!=null)PlayScene.instance.InstantiateManagedGO(hitPS, PlayScene.instance.GetBossBodyTransform().position, Quaternion.identity);
			
			// With the default 0.05, Random.Range(0, 0.999) falls below it about once in twenty
			// scoring flips, and the tenth scoring flip forces the throw anyway.
			if(chanceToAttachHoop>Random.Range(0f,0.999f) || timesFlipped>=10){
				timesFlipped=0;
				StartCoroutine(makeBossGoInBasket());
			}
		}
		yield return new WaitForSeconds(0.2f);
		
		flipperUp.GetComponent<tk2dSprite>().color= new Color(0,0,0,0);
		flipperDown.GetComponent<tk2dSprite>().color= new Color(1,1,1,1);
		
		yield return new WaitForSeconds(0.2f);
		flipped=false;

	}
		
	public void buttonClick(Vector3 iBeganPos, Vector3 iCurrentPos){
		ClickAction(iBeganPos, iCurrentPos);
	}
	
	protected IEnumerator makeBossGoInBasket(){
		BossScript bossScript= PlayScene.instance.GetBoss();
		if(bossScript!=null && hoopObj!=null){
			
			
			// The limbs are parented to the head so the head's tweens carry the whole boss, and
			// every collider becomes a trigger for the flight.
			bossScript.body.transform.parent= bossScript.head.transform;
			bossScript.leftFoot.transform.parent= bossScript.head.transform;
			bossScript.rightFoot.transform.parent= bossScript.head.transform;
			bossScript.leftHand.transform.parent= bossScript.head.transform;
			bossScript.rightHand.transform.parent= bossScript.head.transform;
			
			bossScript.head.collider.isTrigger=true;
			bossScript.body.collider.isTrigger=true;
			bossScript.leftFoot.collider.isTrigger=true;
			bossScript.rightFoot.collider.isTrigger=true;
			bossScript.leftHand.collider.isTrigger=true;
			bossScript.rightHand.collider.isTrigger=true;
			
			
			
			
			if(flyawaySound!=null)GHTool.PlaySound(flyawaySound, bossScript.head.transform.position);
			// The boss rises 4 units and covers half the horizontal gap to the hoop over flytime,
			// while spinning 270 degrees in each of maxSpins steps (five steps of 0.2 s with the
			// defaults).
			GHTool.MoveBy(bossScript.head.gameObject,new Vector3((hoopObj.transform.position.x-bossScript.head.transform.position.x)/2,4,0), flytime);
			
			for(int i=0; i<maxSpins; i++){
				GHTool.RotateBy(bossScript.head.gameObject,new Vector3(0,0,270), flytime/maxSpins);
				yield return new WaitForSeconds(flytime/maxSpins);
			}
			// The boss then moves onto the hoop's x and y over another flytime, keeping the head's
			// local z as its z.
			GHTool.MoveTo(bossScript.head.gameObject,new Vector3(hoopObj.transform.position.x, hoopObj.transform.position.y, bossScript.head.transform.localPosition.z), flytime);
			yield return new WaitForSeconds(flytime);
			
			// The limbs go back under the boss root and the colliders become solid again before
			// the boss is attached to the hoop.
			bossScript.body.transform.parent=bossScript.transform;
			bossScript.leftFoot.transform.parent= bossScript.transform;
			bossScript.rightFoot.transform.parent= bossScript.transform;
			bossScript.leftHand.transform.parent= bossScript.transform;
			bossScript.rightHand.transform.parent= bossScript.transform;
			
			bossScript.head.collider.isTrigger=false;
			bossScript.body.collider.isTrigger=false;
			bossScript.leftFoot.collider.isTrigger=false;
			bossScript.rightFoot.collider.isTrigger=false;
			bossScript.leftHand.collider.isTrigger=false;
			bossScript.rightHand.collider.isTrigger=false;
			
			if(scoreSound!=null)GHTool.PlaySound(scoreSound, transform.position);
			if(hoopObj!=null && hoopObj.GetComponent<ArcadeHoopStageObjectScript>()!=null){
				hoopObj.GetComponent<ArcadeHoopStageObjectScript>().AttachBossToHoop();
				
				if(GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective38).objectiveState==ObjectiveState.Showing)GameModel.instance.CompleteObjective(ObjectiveID.Objective38);
			}
			// Each basket gives 10 coins and 10 points.
			GameModel.instance.AddCoins(10, IncomeType.None);
			if(PlayScene.instance.GetCurrentStage().gameObject.GetComponent<ArcadeStageScript>()!=null)
				PlayScene.instance.GetCurrentStage().gameObject.GetComponent<ArcadeStageScript>().arcadeUpdateScore(10);
			
			timesFlipped=0;
			
		}
		
		yield return null;
	}

}

/*
 * A clickable candy display. Its first click bursts 30 particles, calls the stage's
 * background-candy handler and hides it. Later clicks do nothing until the stage calls Reenable.
 */
using UnityEngine;

public class CandyShopBackgroundCandiesScript : StageObjectScript {

	public CandyShopStageScript stageScript;
	public ParticleSystem destroyPS;
	public ParticleSystem createPS;
	private bool buttonPressable = true;

	protected override void Start () {
		base.Start();
	}

	protected override void ClickAction(Vector3 iBeganPos, Vector3 iCurrentPos){
		if (buttonPressable) {
			destroyPS.Emit(30);
			stageScript.HandleBGCandyButton();
			buttonPressable = false;
			renderer.enabled = false;
		}
	}

	public void Reenable() {
		createPS.Emit(30);
		buttonPressable = true;
		renderer.enabled = true;
	}
}

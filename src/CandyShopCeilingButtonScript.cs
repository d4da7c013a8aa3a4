/*
 * A hidden ceiling button. A click calls the stage's candy handler and shows the button; 10
 * seconds later the button hides again and accepts clicks.
 */
using UnityEngine;
using System.Collections;

public class CandyShopCeilingButtonScript : StageObjectScript {

	public CandyShopStageScript stageScript;
	private bool buttonPressable = true;

	protected override void Start () {
		base.Start();
		renderer.enabled = false;
	}

	protected override void ClickAction(Vector3 iBeganPos, Vector3 iCurrentPos){
		if (buttonPressable) {
			stageScript.HandleCandyButton();
			buttonPressable = false;
			renderer.enabled = true;
			StartCoroutine(ResetButton(10.0f));
		}
	}

	private IEnumerator ResetButton(float time) {
		yield return new WaitForSeconds(time);
		buttonPressable = true;
		renderer.enabled = false;
	}
}

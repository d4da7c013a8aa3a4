/*
 * A ball-machine button that, when clicked, spins a spinner through two frames with sounds,
 * returns it to its rest frame and then has the stage eject a gumball. buttonPressable drops
 * clicks until the animation ends, which takes 0.1 s plus twice MAX_SWIPE_TIME.
 */
using UnityEngine;
using System.Collections;

public class CandyShopBallMachineButton : StageObjectScript {

	public tk2dSprite spinnerSprite;
	public CandyShopStageScript stageScript;
	public AudioClip spinSound;
	public AudioClip spinSound2;

	private bool buttonPressable = true;

	protected override void ClickAction(Vector3 iBeganPos, Vector3 iCurrentPos){
		if (buttonPressable) {
			buttonPressable = false;
			StartCoroutine(AnimateButton());
		}
	}

	private IEnumerator AnimateButton() {
		yield return new WaitForSeconds(0.1f);	
		spinnerSprite.SetSprite("CandyShopSpinner1");
		GHTool.PlaySound(spinSound, transform.position);
		yield return new WaitForSeconds(MAX_SWIPE_TIME);	
		spinnerSprite.SetSprite("CandyShopSpinner2");
		GHTool.PlaySound(spinSound2, transform.position);
		yield return new WaitForSeconds(MAX_SWIPE_TIME);	
		spinnerSprite.SetSprite("CandyShopSpinner0");
		buttonPressable = true;
		stageScript.EjectGumball();
	}
}

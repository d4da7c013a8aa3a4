/*
 * Replaces the delayed detonation by passing it to the linked display case's DetonateAction.
 */
using UnityEngine;
using System.Collections;

public class FastFoodDisplayCaseDetonaterScript : DetonatableObjectScript {
	public FastFoodDisplayCaseScript caseScript;
 	
	protected override IEnumerator DetonateWithDelayIEnum ()
	{
		yield return new WaitForSeconds(detonateDelay);
		caseScript.DetonateAction();	
	}
	
}

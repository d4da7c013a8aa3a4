/*
 * A bomb that tints its sprite a random colour from colours before the base bomb starts.
 */
using UnityEngine;

public class CandyShopGumballBomb : BombBombWeaponScript {

	public Color[] colours;
	
	protected Color myColour = Color.white;

	protected override void Start () {
		if(colours != null) {
			myColour = colours[Random.Range(0, colours.Length)];
			gameObject.GetComponent<tk2dSprite>().color = myColour;
		}
		base.Start();
	}
}

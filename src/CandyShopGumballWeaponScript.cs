/*
 * A food weapon in a random colour from colours, and that colour carries over to the remains it
 * leaves on the boss and to its destroy particles.
 */
using UnityEngine;

public class CandyShopGumballWeaponScript : FoodWeaponScript {

	public Color[] colours;
	public ParticleSystem destroyPS;
	
	protected Color myColour = Color.white;

	protected override void Start () {
		base.Start();
		if(colours != null) {
			myColour = colours[Random.Range(0, colours.Length)];
			gameObject.GetComponent<tk2dSprite>().color = myColour;
		}
	}

	protected override void ShowFruitRemains(GameObject[] iRemains, Vector3 iPos, GameObject iObjectToAttach, float randomScale, float randomPos){
		if(iRemains==null || iRemains.Length==0)return;
			
		// Remains land within randomPos of the hit point at a fixed z of -1.006, and are parented
		// to iObjectToAttach so they move with it.
		Vector3 thePos= new Vector3(Random.Range(iPos.x-randomPos, iPos.x+randomPos), Random.Range(iPos.y-randomPos, iPos.y+randomPos),-1.006F);
		int randomFruitRemain=Random.Range(0, iRemains.Length);
		GameObject tempGameObject = Instantiate(iRemains[randomFruitRemain], thePos, Quaternion.identity) as GameObject;
		
		//Random rotation
		float degree= Random.value*360;
		tempGameObject.transform.Rotate(Vector3.forward, degree);
		
		//parent to boss
		tempGameObject.transform.parent=iObjectToAttach.transform;
		
		tempGameObject.GetComponent<tk2dSprite>().color = myColour;
		
	}
	
	public override void DestroyWeapon(){
		destroyPS.startColor = myColour;
		// The particle system is detached and set to clean itself up, so it keeps playing after
		// the weapon is destroyed.
		destroyPS.gameObject.GetComponent<AutoDestroyObject>().enabled = true;
		destroyPS.transform.parent = null;
		destroyPS.Play();
		GHTool.PlaySound(explosionSounds, transform.position);
		base.DestroyWeapon();
	}
}

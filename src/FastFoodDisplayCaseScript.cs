/*
 * Counts explosions against a glass case, steps its sprite through numbered damage sprites, and at
 * full damage makes a weapon part clickable.
 */
using UnityEngine;

public class FastFoodDisplayCaseScript : StageObjectScript {
	public string spriteName = "StageFastFoodGlass";
	protected tk2dSprite mySprite;
	
	public GameObject weaponPartToEnable;
	
	protected int damageLevel;
	protected int explosionsHad;
	
	public int explosionsPerDamageLevel = 5;
	public int maxDamage = 3;
	
	public AudioClip glassDamageSound;
	
	protected override void Start () {
		base.Start ();
		mySprite = GetComponent<tk2dSprite>();
		if(mySprite == null)
		{
			Debug.LogError("Fast Food Display Case can't find sprite");
		}
	}
	
	public void DetonateAction()
	{
		explosionsHad++;
		// With the defaults 5 and 3, explosions 5, 10 and 15 raise the level to 1, 2 and 3; later
		// explosions change nothing.
		if((explosionsHad % explosionsPerDamageLevel == 0)&&(damageLevel < maxDamage))
		{
			damageLevel++;
			// The sprite name is the base name plus the level, for example spriteName + "2" at
			// level 2.
			mySprite.spriteId = mySprite.GetSpriteIdByName(spriteName + damageLevel);
			if(glassDamageSound != null)
			{
				GHTool.PlaySound(glassDamageSound, transform.position);
			}
			print("dmglvl " + damageLevel + " " + maxDamage);
			if(damageLevel == maxDamage)
			{
				print(spriteName);
				if(weaponPartToEnable != null)
				{
					weaponPartToEnable.GetComponent<WeaponPartStageObjectScript>().canClick = true;
				}
				// Objective 23 completes only for the case whose spriteName is that hallway glass
				// name.
				if(GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective23).objectiveState == ObjectiveState.Showing &&
					spriteName == "StageHallwayMidWallDecoGlass")
				{
					GameModel.instance.CompleteObjective(ObjectiveID.Objective23);
				}
			}
		}
	}
}

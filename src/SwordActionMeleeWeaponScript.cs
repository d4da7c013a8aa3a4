using UnityEngine;

/// <summary>
/// A swung weapon: every dragged or hard hit on the boss (squared relative speed of at least
/// hitBossVelocitySquare) gets the base hit handling again, once per contact; the contact ends
/// when it leaves the body part.
/// </summary>
public class SwordActionMeleeWeaponScript : MeleeWeaponScript
{
	public float hitBossVelocitySquare = 16f;
	
	protected bool hasCollidedBoss;
	
	protected override void OnCollisionEnter( Collision iCollision )
	{
		if ( !hasCollidedBoss && iCollision.gameObject.tag == GHConst.TAG_BODY_PART && ( IsBeingDragged || iCollision.relativeVelocity.sqrMagnitude >= hitBossVelocitySquare ) )
		{
			hasCollidedBoss = true;
			hasCollided = false;
		}
		
		base.OnCollisionEnter( iCollision );
	}
	
	protected void OnCollisionExit( Collision iCollision )
	{
		if ( iCollision.gameObject.tag == GHConst.TAG_BODY_PART )
		{
			hasCollidedBoss = false;
		}
	}
}

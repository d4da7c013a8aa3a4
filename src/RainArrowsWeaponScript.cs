/*
 * An arrow that drops from the stage roof. Start moves it to roof height with a small sideways
 * jitter and points its children downward with a random yaw. It then gives the arrow a fixed
 * downward speed of 5. OnCollisionEnter decides whether it sticks: to a boss body part if
 * willAttachToBoss is set, or to anything else if willAttachToWall and canCollideWall are both
 * set. Once stuck, the arrow loses its rigidbody and stays at the hit point on the object it hit.
 * Wall hits also swap in one of two alternate images.
 */
using UnityEngine;

public class RainArrowsWeaponScript : ArrowWeaponScript {
	#region Main Methods
	protected override void Start()
	{
		base.Start();
		Vector3 pos = transform.position;
		// The ±0.4 jitter keeps arrows dropped at the same touch point from stacking.
		pos.x += Random.Range(-0.4f, 0.4f);
		pos.y = PlayScene.instance.getStageRoofY();
		transform.position = pos;
		transform.rotation = Quaternion.identity;
		
		Vector3 angle = Quaternion.identity.eulerAngles;
		angle.x = -90f;
		// The int overload is used, so the yaw is a whole number from -90 to 89.
		angle.y = Random.Range(-90, 90);
		
		foreach(Transform child in transform){
			GHTool.RotateTo(child.gameObject, angle, 0);
		}		
		
		rigidbody.velocity = new Vector3(0, -5f, 0);
	}
	
	protected override void OnCollisionEnter( Collision iCollision )
	{
		Transform incTransform = iCollision.transform;
		
		if ( iCollision.gameObject.tag == GHConst.TAG_BODY_PART )
		{
			if ( !hasAttached && willAttachToBoss )
			{
				hasAttached = true;
				hasStabbedBoss = true;
			}
			
			if(PlayScene.instance.IsBackWall(incTransform.position))
			{
			}			
			
			base.OnCollisionEnter(iCollision);
			Vector3 n = transform.position;
			n.z += 0.1f; // so the arrow will be dispayed at front of boss
			transform.position = n;

		}
		else if ( iCollision.gameObject.tag == GHConst.TAG_WALL || doWallExplosionOnOthers )
		{
			if ( !hasAttached && willAttachToWall && canCollideWall )
			{
				hasAttached = true;
				GHTool.PlaySound(collideWallSounds[0]);
			}
		}
		else
		{
			if ( !hasAttached && willAttachToWall && canCollideWall )
			{
				hasAttached = true;
				GHTool.PlaySound(collideWallSounds[0]);
			}
		}
		
		if ( hasAttached )
		{
			// Removing the rigidbody and reparenting makes the arrow move with whatever it stuck
			// into.
			Destroy(gameObject.rigidbody);	
			theTransform.parent = iCollision.transform;
			
			// Uses the last contact point. Walls add a random 0.05–0.14 rise, so arrows stuck at
			// one spot don't line up exactly.
			Vector3 attachedPos = iCollision.contacts[iCollision.contacts.Length - 1].point;
			if ( iCollision.gameObject.tag == GHConst.TAG_WALL )
			{
				float inc = Random.Range(0.05f, 0.14f);
				attachedPos.y += inc;
			}
			/**
			 * Change the arrow position so arrow head is at the wall
			 */
			attachedPos.z += 0.03f;
			theTransform.position = attachedPos;
			// Whatever angle it struck at, the stuck arrow is reset to the inherited
			// initialRotation.
			theTransform.rotation = initialRotation;
			
			if ( destroyColliderAfterStabbed )
				gameObject.collider.enabled = false;
		}
		
		if ( destroyAfterExplosion )
		{
			DestroyWeapon();
		}
		
		/**
		 * Showing a random stuff in the wall.
		 */
		if(iCollision.gameObject.tag == GHConst.TAG_WALL)
		{
			float r = Random.value;
			// About 70% get the first image; the rest get the second, and half of those are
			// mirrored.
			if(r > 0.3f)
			{
				GHTool.SwitchImageTo(gameObject, alternateImageNames[0]);
			}
			else
			{
				GHTool.SwitchImageTo(gameObject, alternateImageNames[1]);
				if(Random.value > 0.5f)
				{
					Vector3 invertScale = transform.localScale;
					invertScale.x = invertScale.x * -1;
					transform.localScale = invertScale;
				}
			}			
		}
	}
	#endregion		
}

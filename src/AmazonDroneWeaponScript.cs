/*
 * Flies a drone parented to the camera in from one side, stops over attackPos, drops the package
 * and flies off. Hover-dropping decelerates speed past zero; when speed reaches -topSpeed, the
 * package is handed to physics. movingOut then accelerates until speed reaches four times
 * topSpeed, and the drone is destroyed. With default values, braking from 5 to -5 at 25 per second
 * takes 0.4 s, and speeding from -5 to 20 takes a further second.
 */
using UnityEngine;

public class AmazonDroneWeaponScript : WeaponScript
{
	float startingYPos;
	float yOffset;
	bool movingIn = true;
	float topSpeed = 5f;
	float accel = 25f;
	bool hoverDropping = false;
	bool movingOut = false;
	bool movingRight = false;
	bool droppedPackage = false;
	float attackPos;
	public WeaponScript package;
	float speed = 5;
	
	protected override void Start ()
	{
		base.Start ();
		
		speed += Random.Range(-1f, 1f);
		accel += Random.Range(-4f, 4f);
		
		transform.parent = PlayScene.instance.mainCamera.transform;
		
		startingYPos = PlayScene.instance.mainCamera.orthographicSize * 0.7f;
		yOffset = .1f;
		
		movingRight = Random.value < .5f;
		
		// Starts at local x -7 when heading right and +7 otherwise, just above orthographicSize,
		// which is half the view height.
		theTransform.localPosition = new Vector3(7 * ( movingRight ? -1 : 1), PlayScene.instance.mainCamera.orthographicSize + Random.Range(-.1f, .2f), -.74f);
	}
	
	public override void InitWeaponScript( GameObject iTouchedGO, Vector3 iWeaponPosition, WeaponLevel iWeaponLevel )
	{
		base.InitWeaponScript( iTouchedGO, iWeaponPosition, iWeaponLevel );
		
		// Only the x of the given position is kept as the drop point.
		attackPos = iWeaponPosition.x;
	}
	
	protected override void Update ()
	{
		base.Update ();

		// Tilt is proportional to speed, 20 degrees at topSpeed, and reverses with direction and
		// with negative speed.
		transform.localRotation = Quaternion.Euler(speed / topSpeed * (movingRight ? 20 : -20) * Vector3.back);
		
		if(movingIn)
		{
			transform.position += (Time.deltaTime * speed) * (movingRight ? Vector3.right : Vector3.left);
			transform.position += (Time.deltaTime * .07f * speed) * Vector3.down;
			if(movingRight)
			{
				if(transform.position.x >= attackPos)
				{
					movingIn = false;
					hoverDropping = true;
				}
			}
			else
			{
				if(transform.position.x <= attackPos)
				{
					movingIn = false;
					hoverDropping = true;
				}
			}
		}
		else if(hoverDropping)
		{
			speed -= Time.deltaTime * accel;
			
			if(speed <= -topSpeed)
			{
				hoverDropping = false;
				movingOut = true;
				package.enabled = true;
				package.InitWeaponScript(package.transform.position, weaponLevelInInt);
				package.rigidbody.isKinematic = false;
				package.collider.enabled = true;
				package.transform.parent = null;
				droppedPackage = true;
			}
			
			transform.position += (Time.deltaTime * speed) * (movingRight ? Vector3.right : Vector3.left);
			transform.position += (Time.deltaTime * .05f * speed) * Vector3.up;
		}
		else if(movingOut)
		{
			speed += Time.deltaTime * accel;
			transform.position += (Time.deltaTime * speed) * (movingRight ? Vector3.right : Vector3.left);
			transform.position += (Time.deltaTime * .07f * speed) * Vector3.up;
			
			if(speed >= topSpeed * 4)
			{
				DestroyWeapon();
			}
		}
	}
}

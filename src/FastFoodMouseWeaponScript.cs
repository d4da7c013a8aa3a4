/*
 * A mouse weapon that runs toward endPosition and back three times. When it comes within 0.5 in x
 * of the boss body it hops up with a tilt, and it squashes and destroys itself at the end. Start
 * fixes z at -0.54 for both ends and uses a fixed end point on iPad screens.
 */
using UnityEngine;
using System.Collections;

public class FastFoodMouseWeaponScript : WeaponScript {
	public Vector3 startPosition = Vector3.zero;
	
	public Vector3 endPosition = Vector3.zero;
	
	protected override void Start()
	{
		
		base.Start();
		if(GameModel.screenRatio == ScreenRatio.iPad)
		{
			endPosition = new Vector3(1.2f, -1.092f, -0.54f);
		}
		startPosition = transform.position;
		startPosition.z = -0.54f;
		endPosition.z = -0.54f;
		transform.position = startPosition;
		StartCoroutine(runAndAttack(3, 1.6f));
	}
	
	/// <summary>
	/// Each outward run is 10 tweened steps of moveTime/10 (0.16 s for 1.6). Each step moves a
	/// tenth of the vector from the run's start to endPosition; for example, from x 0 to x 1 each
	/// step adds 0.1. The return run steps back by the same vector. A step near the boss rises 0.4
	/// and tilts, and the next step always drops 0.4 and straightens. After each run the x scale is
	/// flipped to face the other way.
	/// </summary>
	protected IEnumerator runAndAttack(int iterations, float moveTime)
	{
		bool attackFlag = false;
		for(int i=0;i<iterations;i++)
		{
			Vector3 moveby = 0.1f * (endPosition - transform.position);
			for(int j=1;j<11;j++)
			{
				if(attackFlag)
				{
					GHTool.MoveTo(gameObject, transform.position + moveby + Vector3.up * -0.4f, moveTime / 10f);
					GHTool.RotateTo(gameObject, Vector3.zero, moveTime / 10f);
					attackFlag = false;
				}
				else if(Mathf.Abs(transform.position.x - PlayScene.instance.GetCurrentBoss().body.gameObject.transform.position.x) < 0.5f)
				{
					GHTool.MoveTo(gameObject, transform.position + moveby + Vector3.up * 0.4f, moveTime / 10f);
					GHTool.RotateTo(gameObject, Vector3.forward * 45, moveTime / 10f);
					attackFlag = true;
				}
				else
				{
					GHTool.MoveTo(gameObject, transform.position + moveby, moveTime / 10f);
				}
				yield return new WaitForSeconds(moveTime / 10f);
			}
			Vector3 newScale = transform.localScale;
			newScale.x *= -1f;
			transform.localScale = newScale;
			GHTool.PlaySound(creationSounds, transform.position);
			for(int j=1;j<11;j++)
			{
				if(attackFlag)
				{
					GHTool.MoveTo(gameObject, transform.position - moveby + Vector3.up * -0.4f, moveTime / 10f);
					GHTool.RotateTo(gameObject, Vector3.zero, moveTime / 10f);
					attackFlag = false;
				}
				else if(Mathf.Abs(transform.position.x - PlayScene.instance.GetCurrentBoss().body.gameObject.transform.position.x) < 0.5f)
				{
					GHTool.MoveTo(gameObject, transform.position - moveby + Vector3.up * 0.4f, moveTime / 10f);
					GHTool.RotateTo(gameObject, Vector3.forward * -45, moveTime / 10f);
					attackFlag = true;
				}
				else
				{
					GHTool.MoveTo(gameObject, transform.position - moveby, moveTime / 10f);
				}
				yield return new WaitForSeconds(moveTime / 10f);
			}
			newScale = transform.localScale;
			newScale.x *= -1f;
			transform.localScale = newScale;
			GHTool.PlaySound(creationSounds, transform.position);
		}
		// A short hop and squash over 0.14 s before the weapon is removed.
		GHTool.MoveBy(gameObject, Vector3.up * 0.15f + Vector3.right * 0.06f, 0.14f);
		GHTool.ScaleTo(gameObject, new Vector3(0.4f, 0.6f, 1f), 0.14f);
		yield return new WaitForSeconds(0.14f);
		DestroyWeapon();
	}
	
	/// <summary>
	/// hasCollided is cleared after every base collision handling, so each later collision reaches
	/// the base handler with it unset.
	/// </summary>
	protected override void OnCollisionEnter(Collision iCollision)
	{
		base.OnCollisionEnter(iCollision);
		hasCollided = false;
	}
}

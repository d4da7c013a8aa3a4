/*
 * Base behaviour for a spawned projectile or thrown object that hits the boss or scenery.
 * InitWeaponScript places it at a depth and picks level 0 or 1, which indexes the damage, coin and
 * prefab arrays. It may also swap in an alternate sprite that carries a critical multiplier. The
 * first collision picks a boss or wall explosion, sends damage through the SendBossDamage
 * overloads to the body part's boss, runs DoExplosion for effects and area force, and may leave
 * remains. Start launches a timed self-destruct, DestroyWeapon acts only once, and OnDestroy tells
 * any registered delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponScript : MonoBehaviour
{
	public WeaponID weaponID = WeaponID.None;
	public WoundID woundID;
	
	/// <summary>
	/// Indexed by weaponLevelInInt, so each per-level array needs at least two entries for a level
	/// Two weapon.
	/// </summary>
	public float[] damage = new float[] { 1.0f, 1.0f };
	public float[] coinsPerHit = new float[] { 1.0f, 1.5f };
	
	public bool weaponInFrontOfBoss = true;
	
	public float explosionForce;
	public float explosionRadius = 2.0f;
	public float explosionTorque;
	public float explosionUpwardMult = 1.0f;
	
	public bool explosionPSInFrontOfBoss = true;
	
	public GameObject[] explosionPSOnBossPrefab = new GameObject[2];
	public GameObject[] explosionPSOnWallPrefab = new GameObject[2];
	public GameObject[] explosionPSRROnBossPrefab = new GameObject[2];
	public GameObject[] explosionPSRROnWallPrefab = new GameObject[2];
	public bool doWallExplosionOnOthers;
	
	public AudioClip[] creationSounds;
	public AudioClip[] collideWallSounds;
	public AudioClip[] collideBossSounds;
	public AudioClip[] explosionSounds;
	
	public bool canHaveRemains;
	public GameObject[] remainPrefabs;
	
	public bool canDetonateOtherObject;
	
	public GameObject destroyPSPrefab;
	
	public bool destroyFadeOut;
	public float destroyFadeOutTime;
	
	/// <summary>
	/// alternateImageNames, alternateImagePercentage and alternateImageCriticalMultiplier are
	/// parallel arrays, indexed by the same slot chosen in SetAlternateImage.
	/// </summary>
	public string[] alternateImageNames;
	public float[] alternateImagePercentage;
	public float[] alternateImageCriticalMultiplier;
	
	public float soundVolume = 1.0f;
	public float destroyTime = 30.0f;
	
	public bool alternateImageRestrictedByLevel = true;
	/// <summary>
	/// -1 means no alternate image was applied, so no critical multiplier is used.
	/// </summary>
	protected int alternateImageIndex = -1;
	
	protected bool hasCollided;
	protected Transform theTransform;
	
	public DestroyWeaponDelegate destroyWeaponDelegate;
	
	/// <summary>
	/// Only ever 0 or 1: level Two maps to 1 and every other level to 0.
	/// </summary>
	public int weaponLevelInInt {get; protected set;}
	protected bool isDestroied;
	
	protected virtual void Awake()
	{
		theTransform = transform;
	}
	
	protected virtual void Start()
	{
		// When this check holds, cut, bruise, swollen and burn wounds are cleared before any hit
		// uses woundID.
		if ( GameModel.instance.serverVars.isInReview || GameModel.instance.BelowLevelToHaveBlood() )
		{
			if ( woundID == WoundID.Cut || woundID == WoundID.Bruise || woundID == WoundID.Swollen || woundID == WoundID.Burn )
			{
				woundID = WoundID.None;
			}
		}
		
		// Started by name so that ResetDestroyTimer can stop it by the same name.
		StartCoroutine( "AutoDestoryGameObject" );
		GHTool.PlaySound( creationSounds, transform.position );
		
		// A zero upward multiplier on this stage removes the upward bias from explosion forces.
		if ( PlayScene.instance.GetCurrentStageID() == StageID.Spaceship )
		{
			explosionUpwardMult = 0f;
		}
	}
	
	protected virtual void Update()
	{
	}
	
	public virtual void InitWeaponScript( GameObject iTouchedGO, Vector3 iWeaponPosition, WeaponLevel iWeaponLevel )
	{
		InitWeaponScript( iWeaponPosition, (int)iWeaponLevel );
	}
	
	public virtual void InitWeaponScript( Vector3 iWeaponPosition, int iWeaponLevel )
	{
		Vector3 pos = iWeaponPosition;
		
		if ( weaponInFrontOfBoss )
		{
			pos.z = -0.54f;
		}
		else
		{
			pos.z = -0.48f;
		}
		
		theTransform.position = pos;
		
		weaponLevelInInt = 0;
		if ( iWeaponLevel == (int)WeaponLevel.Two )
		{
			weaponLevelInInt = 1;
		}
		
		// Needs weaponLevelInInt set first, since the alternate-image roll is limited by level.
		SetAlternateImage();
	}
	
	public virtual void WeaponAction( GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType )
	{
	}
	
	protected virtual void OnCollisionEnter( Collision iCollision )
	{
		// Only the first collision triggers effects and damage; the flag is set afterward,
		// whichever branch ran.
		if ( !hasCollided )
		{
			GameObject explosionPrefab = null;
			if ( iCollision.gameObject.tag == GHConst.TAG_BODY_PART )
			{
				explosionPrefab = GetExplosionPrefabOnBoss();
				
				GHTool.PlaySound( collideBossSounds, iCollision.transform.position );
				
				// A BB hit on the boss has a 20% chance to deal damage without changing
				// expression, after which a living boss laughs.
				if ( weaponID == WeaponID.BB && UnityEngine.Random.value > 0.8f )
				{
					SendBossDamage( iCollision, false );
					if ( !PlayScene.instance.GetBoss().IsBossDead() )
					{
						PlayScene.instance.GetBoss().SetBossExpressionWithSound( BossExpression.Laugh, BossSound.ShortLaugh1 );
					}
				}
				else
				{
					SendBossDamage( iCollision );
				}
			}
			else if ( iCollision.gameObject.tag == GHConst.TAG_WALL || doWallExplosionOnOthers )
			{
				explosionPrefab = GetExplosionPrefabOnWall();
				
				GHTool.PlaySound( collideWallSounds, iCollision.transform.position, soundVolume );
			}
			else 
			{
				explosionPrefab = GetExplosionPrefabOnWall();
				
				GHTool.PlaySound( collideWallSounds, iCollision.transform.position, soundVolume );
			}
			
			DoExplosion( explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position );
			
			// Only the first remains prefab is ever used.
			if ( remainPrefabs.Length > 0 )
			{
				CreateRemains( iCollision.gameObject, iCollision.transform.position, remainPrefabs[0] );
			}
		}
		
		hasCollided = true;
	}
	
	protected virtual GameObject CreateRemains( GameObject iCollidedGO, Vector3 iCollidedPos, GameObject iRemainPrefab )
	{
		GameObject remain = null;
		GameObject parent = null;
		Vector3 position = iCollidedPos;
		bool createRemains = false;
		
		if ( iRemainPrefab == null )
		{
			return null;
		}
		
		// Body parts take precedence over stage objects and weapons; remains are parented to what
		// was hit so they move with it.
		if ( iCollidedGO != null )
		{
			WeaponScript weapon = iCollidedGO.GetComponent<WeaponScript>();
			BodyPart bodyPart = iCollidedGO.GetComponent<BodyPart>();
			StageObjectScript stageObj = iCollidedGO.GetComponent<StageObjectScript>();
			
			if ( bodyPart != null ) // this is boss
			{
				position.z = -0.512f;
				createRemains = true;
			}
			else if ( stageObj != null && stageObj.canHaveRemains ) // this is some stage object
			{
				createRemains = true;
			}
			else if ( weapon != null && weapon.canHaveRemains ) // this is weapon (i.e. hit another weapon)
			{
				createRemains = true;
			}
			
			if ( createRemains && parent == null )
			{
				remain = PlayScene.instance.InstantiateManagedGO( iRemainPrefab, position, Quaternion.identity );
				parent = iCollidedGO;
			}
		}
		else
		{
			// With no collided object, a tiny sphere at z 1 is probed, and remains attach to the
			// first collider found on layer 16.
			position.z = 1f;
			Collider[] cols = Physics.OverlapSphere( position, 0.01f );
			foreach ( Collider col in cols )
			{
				GameObject go = col.gameObject;
				
				if ( go.layer == 16 )
				{
					parent = go;
					remain = PlayScene.instance.InstantiateManagedGO( iRemainPrefab, position, Quaternion.identity );
					break;
				}
			}
		}

		if ( remain != null && parent != null )
		{
			remain.transform.parent = parent.transform;
		}
		
		return remain;
	}

	public virtual void DoExplosion( Vector3 iPosition )
	{
		// Fallback order is wall prefab, then destroyPSPrefab, then boss prefab; a null result
		// still plays sounds and applies force.
		GameObject explosionPrefab = GetExplosionPrefabOnWall();
		if ( explosionPrefab == null )
		{
			explosionPrefab = destroyPSPrefab;
		}
		if ( explosionPrefab == null )
		{
			explosionPrefab = GetExplosionPrefabOnBoss();
		}
		
		DoExplosion( explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, iPosition );
	}
	
	protected virtual void DoExplosion( GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition )
	{
		// Under this check, a prefab whose name contains "blood" in any case is swapped for the
		// first wall prefab, or dropped when there is none.
		if ( GameModel.instance.serverVars.isInReview || GameModel.instance.BelowLevelToHaveBlood() )
		{
			if ( iExplosionPrefab != null )
			{
				string prefabName = iExplosionPrefab.name;
				if ( prefabName != null && prefabName.ToLower().Contains("blood") )
				{
					if ( explosionPSOnWallPrefab.Length > 0 )
					{
						iExplosionPrefab = explosionPSOnWallPrefab[0];
					}
					else
					{
						iExplosionPrefab = null;
					}
				}
			}
		}
		
		Vector3 pos = iPosition;
		
		// Only the visual effect moves to z -0.7; sounds and force use the original position.
		if ( explosionPSInFrontOfBoss )
		{
			pos.z = -0.7f;
		}
		
		if ( iExplosionPrefab != null )
		{
			PlayScene.instance.InstantiateManagedGO( iExplosionPrefab, pos, Quaternion.identity );
		}
		GHTool.PlaySound( explosionSounds, iPosition, soundVolume );
		
		AddForceAndTorque( iForce, iTorque, iRadius, iUpwardMult, iPosition );
	}
	
	protected void AddForceAndTorque( float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition )
	{
		// Force at or below 0.1 with a torque within 0.1 of zero skips the overlap query completely,
		// and objects are not detonated either; a negative torque turns the other way.
		if ( iForce > 0.1f || Mathf.Abs( iTorque ) > 0.1f )
		{
			Collider[] cols = Physics.OverlapSphere( iPosition, iRadius );
		
			foreach ( Collider col in cols )
			{
				if ( col == null )
					continue;
		
				if ( canDetonateOtherObject )
				{
					DetonateObject( col.gameObject );
				}
		
				if ( col.rigidbody != null )
				{
					// Torque acts only around z, and AddExplosionForce uses its default force mode
					// here, so heavier bodies move less.
					col.rigidbody.AddTorque( 0, 0, iTorque );
					col.rigidbody.AddExplosionForce( iForce, iPosition, iRadius, iUpwardMult );
				}
			}
		}
	}
	
	protected GameObject GetExplosionPrefabOnBoss()
	{
		GameObject returnedGO = null;

		// The rated-R prefab wins only when one is present for this level; otherwise the normal
		// array is used, which may itself hold null. A level beyond the array returns null.
		if ( GameModel.IsRatedR() && weaponLevelInInt < explosionPSRROnBossPrefab.Length && explosionPSRROnBossPrefab[weaponLevelInInt] != null )
		{
			returnedGO = explosionPSRROnBossPrefab[weaponLevelInInt];
		}
		else if ( weaponLevelInInt < explosionPSOnBossPrefab.Length )
		{
			returnedGO = explosionPSOnBossPrefab[weaponLevelInInt];
		}
		
		return returnedGO;
	}
	
	protected GameObject GetExplosionPrefabOnWall()
	{
		GameObject returnedGO = null;

		if ( GameModel.IsRatedR() && weaponLevelInInt < explosionPSRROnWallPrefab.Length && explosionPSRROnWallPrefab[weaponLevelInInt] != null )
		{
			returnedGO = explosionPSRROnWallPrefab[weaponLevelInInt];
		}
		else if ( weaponLevelInInt < explosionPSOnWallPrefab.Length )
		{
			returnedGO = explosionPSOnWallPrefab[weaponLevelInInt];
		}
		
		return returnedGO;
	}
	
	protected void SendBossMeleeDamage( Collision iCollision, bool iIsBeingDragged )
	{
		SendBossMeleeDamage( iCollision, iIsBeingDragged, true );
	}
	
	protected void SendBossMeleeDamage( Collision iCollision, bool iIsBeingDragged, bool iCanSetExpression )
	{
		// Non-dragged hits scale both coins and damage by 0.1 in the first send, and either way a
		// second, unscaled send follows. With damage 10 and no drag, the boss gets a 1-damage hit
		// and then a 10-damage hit.
		float nonDragHitScale = 0.1f;
		BodyPart bodyPart = iCollision.gameObject.GetComponent<BodyPart>();
		
		if ( bodyPart != null )
		{
			if ( iIsBeingDragged )
			{
				SendBossDamage( iCollision, iCanSetExpression );
			}
			else
			{
				SendBossDamage( iCollision, nonDragHitScale, nonDragHitScale );
			}
			
			SendBossDamage( bodyPart, iCanSetExpression );
		}
	}
	
	protected void SendBossDamage( Collision iCollision )
	{
		SendBossDamage( iCollision, true );
	}
	
	protected void SendBossDamage( Collision iCollision, bool iCanSetExpression )
	{
		BodyPart bodyPart = iCollision.gameObject.GetComponent<BodyPart>();
		if ( bodyPart != null )
		{
			SendBossDamage( bodyPart, iCanSetExpression );
		}
	}
	
	protected void SendBossDamage( Collider iCollider )
	{
		SendBossDamage( iCollider, true );
	}
	
	protected void SendBossDamage( Collider iCollider, bool iCanSetExpression )
	{
		BodyPart bodyPart = iCollider.gameObject.GetComponent<BodyPart>();
		if ( bodyPart != null )
		{
			SendBossDamage( bodyPart, iCanSetExpression );
		}
	}
	
	protected virtual void SendBossDamage( BodyPart iBodyPart )
	{
		SendBossDamage( iBodyPart, true );
	}
	
	protected virtual void SendBossDamage( BodyPart iBodyPart, bool iCanSetExpression )
	{
		if ( iBodyPart != null && iBodyPart.bossScript != null )
		{
			// Damage is multiplied by the alternate image's critical factor only when that factor
			// is positive.
			float damageToSend = damage[weaponLevelInInt];
			if ( alternateImageIndex > -1 && alternateImageIndex < alternateImageCriticalMultiplier.Length )
			{
				if ( alternateImageCriticalMultiplier[alternateImageIndex] > 0f )
				{
					damageToSend *= alternateImageCriticalMultiplier[alternateImageIndex];
				}
			}
			
			float knockoffVelocity = 0f;
			// Knock-off chance is damageToSend / 200: 50 damage gives a 25% chance of a knock-off
			// speed between 2 and 10.
			if ( UnityEngine.Random.value < ( damageToSend / 200.0f ) )
			{
				knockoffVelocity = UnityEngine.Random.Range( 2f, 10f );
			}

			iBodyPart.bossScript.AttackBoss( damageToSend, coinsPerHit[weaponLevelInInt], woundID, weaponID, iBodyPart, knockoffVelocity, iCanSetExpression );
		}
	}
	
	protected virtual void SendBossDamage( Collision iCollision, float iCoinMultiplier, float iDamageMultiplier )
	{
		SendBossDamage( iCollision, iCoinMultiplier, iDamageMultiplier, true );
	}
	
	protected virtual void SendBossDamage( Collision iCollision, float iCoinMultiplier, float iDamageMultiplier, bool iCanSetExpression )
	{
		BodyPart bodyPart = iCollision.gameObject.GetComponent<BodyPart>();

		if ( bodyPart != null && bodyPart.bossScript != null )
		{
			// Unlike the body-part overload, this path applies no critical multiplier and no
			// knock-off.
			float damageToSend = damage[weaponLevelInInt] * iDamageMultiplier;
			float coinsToSend = coinsPerHit[weaponLevelInInt] * iCoinMultiplier;
			
			bodyPart.bossScript.AttackBoss( damageToSend, coinsToSend, woundID, weaponID, bodyPart );
		}
	}
	
	protected virtual void FlattenBoss( Collider iCollider, float iTime )
	{
		BodyPart bodyPart = iCollider.gameObject.GetComponent<BodyPart>();
		if ( bodyPart != null )
		{
			SendBossFlatten( bodyPart, iTime );
		}
	}
	
	protected virtual void FlattenBoss( Collision iCollision, float iTime )
	{
		BodyPart bodyPart = iCollision.gameObject.GetComponent<BodyPart>();
		if ( bodyPart != null )
		{
			SendBossFlatten( bodyPart, iTime );
		}
	}
	
	protected virtual void SendBossFlatten( BodyPart iBodyPart, float iTime )
	{
		iBodyPart.bossScript.FlattenBoss( iTime );
	}
	
	protected virtual void SetAlternateImage()
	{
		float randVal = UnityEngine.Random.value;
		
		int length = alternateImagePercentage.Length;
		int maxLevel = 1;
		
		// With level restriction on, a level-0 weapon gets length 0 and never rolls an alternate
		// image; level 1 uses the full list.
		if ( alternateImageRestrictedByLevel && weaponLevelInInt < maxLevel && length > weaponLevelInInt )
		{
			length = weaponLevelInInt;
		}
		
		// Walks cumulative slices. With percentages 0.2 and 0.1 and a roll of 0.25, slot 0 is
		// passed (0.25 becomes 0.05) and slot 1 is chosen. A roll above the sum keeps the default
		// sprite.
		for ( int i = 0; i < length; i++ )
		{
			if ( randVal > alternateImagePercentage[i] )
			{
				randVal -= alternateImagePercentage[i];
			}
			else
			{
				tk2dSprite spriteScript = gameObject.GetComponent<tk2dSprite>();
				if ( spriteScript != null && i < alternateImageNames.Length && alternateImageNames[i] != null && alternateImageNames[i].Trim() != string.Empty )
				{
					int newSpriteID = spriteScript.GetSpriteIdByName( alternateImageNames[i] );
					// A chosen slot whose name is blank or yields a sprite ID of 0 or less still
					// ends the search without changing the sprite.
					if ( newSpriteID > 0 )
					{
						spriteScript.spriteId = newSpriteID;
						gameObject.name += "_" + alternateImageNames[i];
						alternateImageIndex = i;
					}
				}
				break;
			}
		}
	}
	
	
	protected void DetonateObject( GameObject iGO )
	{
		DetonatableObjectScript detonatableScript = iGO.GetComponent<DetonatableObjectScript>();
		if ( detonatableScript != null )
		{
			detonatableScript.DetonateNow();
		}
	}
	
	public virtual void DestroyWeapon()
	{
		// The flag makes repeat calls from the timer, collisions or subclasses do nothing, so the
		// destroy effect spawns only once.
		if ( isDestroied )
			return;
			
		isDestroied = true;
		
		// Destroy takes effect after the current frame, so the position read below is still valid.
		Destroy(gameObject);
		
		if ( destroyPSPrefab != null )
		{
			PlayScene.instance.InstantiateManagedGO( destroyPSPrefab, gameObject.transform.position, Quaternion.identity );
		}
	}
	
	protected virtual void OnDestroy()
	{
		// Lets an owner hear when this weapon goes away, whatever destroyed it.
		if ( destroyWeaponDelegate != null )
		{
			destroyWeaponDelegate(this);
		}
	}
	
	protected IEnumerator AutoDestoryGameObject()
	{
		// A destroyTime of zero or less disables auto-destruction; with fade-out, the wait is
		// extended by destroyFadeOutTime plus a tiny margin.
		if ( destroyTime > 0f )
		{
			yield return new WaitForSeconds(destroyTime);
			
			if ( destroyFadeOut )
			{
				yield return new WaitForSeconds(destroyFadeOutTime + 0.001f);
			}
			DestroyWeapon();
		}
	}
	
	public void ResetDestroyTimer( float newDestroyTime )
	{
		destroyTime = newDestroyTime;
		
		// Stopping by name restarts the full countdown from now, rather than stacking a second
		// timer.
		StopCoroutine("AutoDestoryGameObject");
		StartCoroutine("AutoDestoryGameObject");
	}
	
	public void ResetDestroyTimer()
	{
		StopCoroutine("AutoDestoryGameObject");
		StartCoroutine("AutoDestoryGameObject");
	}
	
	
	public delegate void DestroyWeaponDelegate(WeaponScript iWeaponScript);
	
}

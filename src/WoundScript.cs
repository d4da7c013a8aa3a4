/*
 * Shows a wound sprite chosen by wound id, body part and level, then fades it out and destroys it
 * after a duration. Every timer call stops all of this object's coroutines before starting a new
 * one, so only the latest countdown runs.
 */
using System.Collections;
using UnityEngine;

public class WoundScript : MonoBehaviour
{
	public int woundLevel;
	public BodyPartType bodyPart;
	public WoundID woundID;
	public tk2dSprite woundSprite;
	public float woundLastTime = 5;
	public float fadeOutTime = 0.5f;

	protected virtual void Start ()
	{
	
	}
	
	protected virtual void Update ()
	{
	}
	
	IEnumerator DestoryWound (float iDur)
	{
		yield return new WaitForSeconds(iDur);
		GHTool.FadeTo(gameObject, 0, fadeOutTime);
		// The object is destroyed 0.5 seconds after the fade time, giving the fade time to finish.
		yield return new WaitForSeconds(fadeOutTime + 0.5f);
		Destroy(gameObject);
	}
	
	public IEnumerator DestroyWoundNow (float iFadeTime)
	{
		GHTool.FadeTo(gameObject, 0, iFadeTime);
		yield return new WaitForSeconds(iFadeTime + 0.5f);
		Destroy(gameObject);
	}
	public virtual void SetWoundImage (WoundID iWoundID, int iWoundLevel, float iDur)
	{
		woundID = iWoundID;
		woundLevel = iWoundLevel;
		tk2dSprite aWoundSprite = GetWoundSprite();
		// For level 2 the name ends in "_2"; an id of 0 is treated as no match and the current
		// sprite is kept.
		int aSpriteIndex = aWoundSprite.GetSpriteIdByName("Wound_" + woundID + "_" + bodyPart + "_" + woundLevel);
		if (aSpriteIndex != 0){
			aWoundSprite.spriteId = aSpriteIndex;
		}
		SetWoundDestroyTime(iDur);
	}
	public virtual void SetWoundImage (WoundID iWoundID, int iWoundLevel)
	{
		SetWoundImage (iWoundID, iWoundLevel, -1);
	}
	
	public virtual void ResetWoundDestroyTimer ()
	{
		StopAllCoroutines();
		StartCoroutine(DestoryWound(woundLastTime));
	}
		
	public virtual bool CheckIfWoundHasMoreLevel ()
	{
		bool result = false;
		tk2dSprite aWoundSprite = GetWoundSprite();
		// Looks up the sprite for the next level to tell whether the wound can grow.
		int aSpriteIndex = aWoundSprite.GetSpriteIdByName("Wound_" + woundID + "_" + bodyPart + "_" + (woundLevel + 1));
		if (aSpriteIndex != 0){
			result = true;
		}
		return result;
	}
	
	tk2dSprite GetWoundSprite(){
		if (woundSprite == null){
			return gameObject.GetComponent<tk2dSprite>();
		}else{
			return woundSprite;
		}
	}
	
	public virtual void SetWoundDestroyTime (float iDur)
	{
		StopAllCoroutines();
		// A duration of 0 or less, such as the -1 from the two-argument overload, keeps the
		// previous woundLastTime.
		if (iDur > 0){
			woundLastTime = iDur;
		}
		StartCoroutine(DestoryWound(woundLastTime));
	}
}

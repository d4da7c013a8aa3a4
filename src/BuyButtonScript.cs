/*
 * Loops two animations on a buy button for as long as its GameObject is active. One pulses the
 * button's scale between 1.05 and 1. The other moves a star-particle trail clockwise around the
 * four corner transforms.
 */
using UnityEngine;
using System.Collections;

public class BuyButtonScript : MonoBehaviour
{
    public ParticleSystem starTrail; 
    public Transform topLeft = null;
    public Transform topRight = null;   
    public Transform bottomLeft = null;
    public Transform bottomRight = null;

    /// <summary>
    /// Peak scale of the pulse; z stays at 1.
    /// </summary>
    private float incScale = 1.05f; 
    
	/// <summary>
	/// Both coroutines start at once, though the pulse first waits one second. Each ends when the
	/// GameObject becomes inactive.
	/// </summary>
	public void startAnimation()
	{
		StartCoroutine(startTrail());
        StartCoroutine(startAction());
	}

    /// <summary>
    /// Each pulse is 0.3 s up to incScale and 0.3 s back to 1, so one cycle takes 0.6 s.
    /// </summary>
    private IEnumerator startAction()
	{
        yield return new WaitForSeconds(1);
		
		//Update for getting the item's scale
		while(gameObject.active)
		{
            GHTool.ScaleTo(this.gameObject, new Vector3(incScale, incScale, 1), 0.3f);
            yield return new WaitForSeconds(0.3f);
            GHTool.StopAnimation(this.gameObject); 
            GHTool.ScaleTo(this.gameObject, new Vector3(1, 1, 1), 0.3f);
            yield return new WaitForSeconds(0.3f);	
		} 
    } 
	
	/// <summary>
	/// Unlike the assemble trail, this one runs endlessly and needs a collider on the button as
	/// well as the particle system and all four corners; otherwise it ends immediately.
	/// </summary>
	private IEnumerator startTrail()
	{ 
		if(this.collider == null ||
            this.starTrail == null ||
            this.topLeft == null ||
            this.topRight == null ||
            this.bottomRight == null ||
            this.bottomLeft == null)
		{
            yield break;
		} 

        this.starTrail.transform.localPosition = this.topLeft.localPosition; 
        this.starTrail.enableEmission = true; 

        Transform trailT = this.starTrail.transform;

		while(gameObject.active)
		{	    
			// On the first pass the trail was just placed on topLeft, so this falls through; on
			// later passes it waits for the return move from the end of the loop.
			while(trailT.localPosition != topLeft.localPosition)
			{
				yield return new WaitForSeconds(0.1f);
			} 			
			
			// Each leg waits its full 0.7 s and then polls until the corner is reached exactly, so
			// a lap takes at least 2.8 s.
			GHTool.MoveTo(this.starTrail.gameObject, topRight.localPosition, 0.7f);
			yield return new WaitForSeconds(0.7f);
			while(trailT.localPosition != topRight.localPosition)
			{
				yield return new WaitForSeconds(0.1f);
			} 
			
			GHTool.MoveTo(this.starTrail.gameObject, bottomRight.localPosition, 0.7f);
			yield return new WaitForSeconds(0.7f);
			while(trailT.localPosition != bottomRight.localPosition)
			{
				yield return new WaitForSeconds(0.1f);
			} 
			
			GHTool.MoveTo(this.starTrail.gameObject, bottomLeft.localPosition, 0.7f);
			yield return new WaitForSeconds(0.7f);
			while(trailT.localPosition != bottomLeft.localPosition)
			{
				yield return new WaitForSeconds(0.1f);
			} 
			
			GHTool.MoveTo(this.starTrail.gameObject, topLeft.localPosition, 0.7f);
			yield return new WaitForSeconds(0.7f);
            
        } 
        
        yield return null; 
	}
}

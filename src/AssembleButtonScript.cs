/*
 * Runs a one-shot star-particle trail around a button's rectangle after a delay. startAnimation
 * stores the delay and restarts startTrail, which hides the emitter and waits. It then places the
 * emitter on the top-left corner and moves it clockwise through the four corner transforms twice
 * before emission is switched off. The four corner transforms and the particle system are set from
 * outside and must all be assigned.
 */
using UnityEngine;
using System.Collections;

public class AssembleButtonScript : MonoBehaviour
{
    public ParticleSystem starTrail; 
    public Transform topLeft = null;
    public Transform topRight = null;   
    public Transform bottomLeft = null;
    public Transform bottomRight = null;

    /// <summary>
    /// Kept in a field because startTrail is started by name with no argument, so the coroutine
    /// reads the delay from here.
    /// </summary>
    private float delay;

	/// <summary>
	/// Stops any trail already running before starting a new one. A second call restarts the
	/// animation rather than running two emitters at once. The string form of StopCoroutine only
	/// stops coroutines that were also started by name, as here.
	/// </summary>
	public void startAnimation(float idelay)
	{
	    delay = idelay;
		StopCoroutine("startTrail");
		StartCoroutine("startTrail");
	}
	
	private IEnumerator startTrail()
	{
        // With any reference unassigned the coroutine ends at once, leaving emission as it was.
        if (starTrail == null ||
            topLeft == null ||
            topRight == null ||
            bottomRight == null ||
            bottomLeft == null)
		{
            yield break; 
		} 	
			
        // Emission is switched off before the wait so no particles appear during the delay. With
        // idelay 0.5 the trail stays dark for 0.5 s, jumps to topLeft and only then starts
        // emitting.
        starTrail.enableEmission = false; 
        yield return new WaitForSeconds(delay);
        starTrail.transform.localPosition = topLeft.localPosition; 
        starTrail.enableEmission = true;
        Transform trailT = starTrail.transform;
        
        //1 extra trail loop
		for(int i = 0; i < 2; ++i)
		{	
            GHTool.MoveTo(starTrail.gameObject, topRight.localPosition, 0.9f);
            // Polls every 0.1 s until the position equals the corner exactly, so each leg only
            // ends once GHTool.MoveTo has left the trail on that corner.
            while (trailT.localPosition != topRight.localPosition)
            {
                yield return new WaitForSeconds(0.1f);
            } 

            // The right and left sides get 0.3 against 0.9 for the top and bottom, so the vertical
            // legs are passed to GHTool.MoveTo with a third of the duration.
            GHTool.MoveTo(starTrail.gameObject, bottomRight.localPosition, 0.3f);
            while (trailT.localPosition != bottomRight.localPosition)
            {
                yield return new WaitForSeconds(0.1f);
            } 

            GHTool.MoveTo(starTrail.gameObject, bottomLeft.localPosition, 0.9f);
            while (trailT.localPosition != bottomLeft.localPosition)
            {
                yield return new WaitForSeconds(0.1f);
            } 

            GHTool.MoveTo(starTrail.gameObject, topLeft.localPosition, 0.3f);
            while (trailT.localPosition != topLeft.localPosition)
            {
                yield return new WaitForSeconds(0.1f);
            } 
		} 

        // After the second lap the emitter is back on topLeft and stops emitting.
        starTrail.enableEmission = false;  	     
        yield return null; 
	}
}

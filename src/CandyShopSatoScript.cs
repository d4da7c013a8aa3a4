/*
 * Slides a figure built from six part objects into view and back out of view, switching the parts
 * between a frozen display pose and live physics. Awake records each part's world rotation and
 * local position. It then turns the parts' colliders off, makes their rigidbodies kinematic and
 * parks this object at hiddenPosition. ShowSato starts MoveSatoIn, which turns physics on when it
 * finishes. HideSato starts MoveSatoOut, which turns physics off first and, once hidden, snaps
 * every part back to its recorded pose. isShowing is set on show and cleared only at the very end
 * of the move-out, so ShowSato does nothing until then.
 */
using UnityEngine;
using System.Collections;

public class CandyShopSatoScript : MonoBehaviour {
	public GameObject headGO;
	public GameObject bodyGO;
	public GameObject larmGO;
	public GameObject rarmGO;
	public GameObject lfootGO;
	public GameObject rfootGO;
	
	/// <summary>
	/// Rotations are stored in world space and positions in local space, and MoveSatoOut restores
	/// them with the same pairing.
	/// </summary>
	Quaternion headRot;
	Quaternion bodyRot;
	Quaternion larmRot;
	Quaternion rarmRot;
	Quaternion lfootRot;
	Quaternion rfootRot;
	
	Vector3 headPos;
	Vector3 bodyPos;
	Vector3 larmPos;
	Vector3 rarmPos;
	Vector3 lfootPos;
	Vector3 rfootPos;
	
	/// <summary>
	/// Both targets are local positions of this object, because the coroutines move
	/// transform.localPosition.
	/// </summary>
	public Vector3 hiddenPosition;
	public Vector3 inPosition;
	
	public float goodZ = 1.4f;
	bool isShowing;
	// Use this for initialization
	void Awake () {
		headRot = headGO.transform.rotation;
		headPos = headGO.transform.localPosition;
		
		bodyRot = bodyGO.transform.rotation;
		bodyPos = bodyGO.transform.localPosition;
		
		larmRot = larmGO.transform.rotation;
		larmPos = larmGO.transform.localPosition;
		
		rarmRot = rarmGO.transform.rotation;
		rarmPos = rarmGO.transform.localPosition;
		
		rfootRot = rfootGO.transform.rotation;
		rfootPos = rfootGO.transform.localPosition;
		
		lfootRot = lfootGO.transform.rotation;
		lfootPos = lfootGO.transform.localPosition;
		
		headGO.collider.enabled = false;	
		bodyGO.collider.enabled = false;	
		larmGO.collider.enabled = false;	
		rarmGO.collider.enabled = false;	
		lfootGO.collider.enabled = false;	
		rfootGO.collider.enabled = false;	

		headGO.rigidbody.isKinematic = true;
		bodyGO.rigidbody.isKinematic = true;
		larmGO.rigidbody.isKinematic = true;
		rarmGO.rigidbody.isKinematic = true;	
		lfootGO.rigidbody.isKinematic = true;	
		rfootGO.rigidbody.isKinematic = true;	
	
		// Starting hidden makes the first ShowSato rise from hiddenPosition.
		transform.localPosition = hiddenPosition;
	}
	
	public void ShowSato()
	{
		if(isShowing) { return; }
		isShowing = true;
		StartCoroutine(MoveSatoIn());
	}
	
	public void HideSato()
	{
		if(!isShowing) { return; }
		// isShowing stays true while moving out, so this guard does not stop a second call made
		// during the move-out.
		StartCoroutine(MoveSatoOut());
	}
	
	/// <summary>
	/// Rises at a constant 2 units/s until y passes inPosition.y, then brings z forward. It then
	/// decelerates at 20 units/s², so speed reaches 0 after 0.1 s, peaks about 2²/(2·20) = 0.1
	/// units above the target, and falls back until y is at or below inPosition.y.
	/// </summary>
	IEnumerator MoveSatoIn()
	{
		
		float speed = 2f;
		float acceleration = 20f;
		
		while(transform.localPosition.y <= inPosition.y)
		{
			transform.localPosition += Vector3.up * speed * Time.deltaTime;
			yield return null;
		}
		// Only z jumps here, after the part has cleared the target height; x and y keep their
		// tweened values.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, inPosition.z);
		
		while(transform.localPosition.y > inPosition.y)
		{
			speed -= acceleration * Time.deltaTime;
			transform.localPosition += Vector3.up * speed * Time.deltaTime;
			yield return null;
		}	
		// Snapping removes the small over- or undershoot of the last frame before physics takes
		// over.
		transform.localPosition = inPosition;
		EnableSato();
	}
	
	/// <summary>
	/// Physics is switched off first so the kinematic parts ride along with this object. The same 2
	/// and 20 values give a 0.1-unit hop before the part falls back to hiddenPosition.y.
	/// </summary>
	IEnumerator MoveSatoOut()
	{
		DisableSato();
		
		float speed = 2f;
		float acceleration = 20f;
		
		while(transform.localPosition.y > hiddenPosition.y)
		{
			speed -= acceleration * Time.deltaTime;
			transform.localPosition += Vector3.up * speed * Time.deltaTime;
			// Once the hop turns into a fall, z is pushed to hiddenPosition.z so the part drops
			// out of view behind the scene.
			if(speed < 0f)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, hiddenPosition.z);
			}
			yield return null;
		}
		// Parts moved by physics while shown are reset here, so the next ShowSato starts from the
		// poses recorded in Awake.
		transform.localPosition = hiddenPosition;
		headGO.transform.rotation = headRot;
		headGO.transform.localPosition = headPos;
		
		bodyGO.transform.rotation = bodyRot;
		bodyGO.transform.localPosition = bodyPos;
		
		larmGO.transform.rotation = larmRot;
		larmGO.transform.localPosition = larmPos;
		
		rarmGO.transform.rotation = rarmRot;
		rarmGO.transform.localPosition = rarmPos;
		
		rfootGO.transform.rotation = rfootRot;
		rfootGO.transform.localPosition = rfootPos;
		
		lfootGO.transform.rotation = lfootRot;
		lfootGO.transform.localPosition = lfootPos;
		isShowing = false;
		
	}
	
	/// <summary>
	/// Live colliders and non-kinematic bodies let the parts be hit and pushed only while fully
	/// shown.
	/// </summary>
	void EnableSato()
	{
		headGO.collider.enabled = true;	
		bodyGO.collider.enabled = true;	
		larmGO.collider.enabled = true;	
		rarmGO.collider.enabled = true;	
		lfootGO.collider.enabled = true;	
		rfootGO.collider.enabled = true;	

		headGO.rigidbody.isKinematic = false;
		bodyGO.rigidbody.isKinematic = false;
		larmGO.rigidbody.isKinematic = false;
		rarmGO.rigidbody.isKinematic = false;	
		lfootGO.rigidbody.isKinematic = false;	
		rfootGO.rigidbody.isKinematic = false;	
	}
	
	void DisableSato()
	{
		headGO.collider.enabled = false;	
		bodyGO.collider.enabled = false;	
		larmGO.collider.enabled = false;	
		rarmGO.collider.enabled = false;	
		lfootGO.collider.enabled = false;	
		rfootGO.collider.enabled = false;	

		headGO.rigidbody.isKinematic = true;
		bodyGO.rigidbody.isKinematic = true;
		larmGO.rigidbody.isKinematic = true;
		rarmGO.rigidbody.isKinematic = true;	
		lfootGO.rigidbody.isKinematic = true;	
		rfootGO.rigidbody.isKinematic = true;	
	}
}

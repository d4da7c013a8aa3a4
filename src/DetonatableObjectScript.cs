using System.Collections;
using UnityEngine;

/// <summary>
/// An object an explosion can set off (WeaponScript.DetonateObject): it detonates detonateDelay
/// seconds later, by default by being removed.
/// </summary>
public class DetonatableObjectScript : MonoBehaviour
{
	public float detonateDelay;
	
	public void DetonateNow()
	{
		StartCoroutine( DetonateWithDelayIEnum() );
	}
	
	protected virtual IEnumerator DetonateWithDelayIEnum()
	{
		yield return new WaitForSeconds( detonateDelay );
		Destroy( gameObject );
	}
}

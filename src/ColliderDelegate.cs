using UnityEngine;

/// <summary>
/// Hands its collider's trigger enter and exit messages to whoever subscribed.
/// </summary>
public class ColliderDelegate : MonoBehaviour
{
	public delegate void OnTriggerDelegate( Collider iCollider );
	
	public event OnTriggerDelegate onTriggerEnter;
	public event OnTriggerDelegate onTriggerExit;
	
	private void OnTriggerEnter( Collider iCollider )
	{
		if ( onTriggerEnter != null )
		{
			onTriggerEnter( iCollider );
		}
	}
	
	private void OnTriggerExit( Collider iCollider )
	{
		if ( onTriggerExit != null )
		{
			onTriggerExit( iCollider );
		}
	}
}

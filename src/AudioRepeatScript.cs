using UnityEngine;

/// <summary>
/// Plays clip at its object every repeatTime seconds between StartLoop and StopLoop.
/// </summary>
public class AudioRepeatScript : MonoBehaviour
{
	public AudioClip clip;
	public float repeatTime = 1f;
	
	public void StartLoop()
	{
		InvokeRepeating( "PlayClip", 0f, repeatTime );
	}
	
	public void StopLoop()
	{
		CancelInvoke( "PlayClip" );
	}
	
	private void PlayClip()
	{
		GHTool.PlaySound( clip, transform.position );
	}
}

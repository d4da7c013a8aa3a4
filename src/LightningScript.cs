using UnityEngine;

/// <summary>
/// A lightning bolt: each frame its LineRenderer's pointCount points zigzag at random (up to
/// jitter) along its local x axis for length units.
/// </summary>
public class LightningScript : MonoBehaviour
{
	public float length = 3f;
	public int pointCount = 8;
	public float jitter = 0.1f;
	
	private void Update()
	{
		LineRenderer line = GetComponent<LineRenderer>();
		for ( int i = 0; i < pointCount; i++ )
		{
			float x = ( i == 0 || i == pointCount - 1 ) ? 0f : Random.Range( -jitter, jitter );
			line.SetPosition( i, new Vector3( length * i / ( pointCount - 1 ), x, 0f ) );
		}
	}
}

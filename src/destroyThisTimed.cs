using UnityEngine;

/// <summary>
/// Added at run time to a leftover effect: destroys its object after destroyTime seconds.
/// </summary>
public class destroyThisTimed : MonoBehaviour
{
	public float destroyTime = 1f;
	
	private void Update()
	{
		destroyTime -= Time.deltaTime;
		if ( destroyTime <= 0f )
		{
			Destroy( gameObject );
		}
	}
}

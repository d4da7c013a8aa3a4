using UnityEngine;

/// <summary>
/// Destroys its object destroyTime seconds after it is enabled (prefabs keep it disabled until the
/// effect is let go).
/// </summary>
public class AutoDestroyObject : MonoBehaviour
{
	public float destroyTime = 2f;
	
	private void Update()
	{
		destroyTime -= Time.deltaTime;
		if ( destroyTime <= 0f )
		{
			Destroy( gameObject );
		}
	}
}

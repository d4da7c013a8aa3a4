using UnityEngine;

/// <summary>
/// Plays frameNames in a loop on its tk2dSprite, one every frameTime seconds, while isAnimating.
/// </summary>
public class GHSpriteAnimationScript : MonoBehaviour
{
	public bool isAnimating = true;
	public string[] frameNames;
	public float frameTime = 0.1f;
	
	private float timer;
	private int frame;
	
	private void Update()
	{
		if ( !isAnimating || frameNames.Length == 0 )
		{
			return;
		}
		
		timer += Time.deltaTime;
		if ( timer >= frameTime )
		{
			timer -= frameTime;
			frame = ( frame + 1 ) % frameNames.Length;
			GetComponent<tk2dSprite>().SetSprite( frameNames[frame] );
		}
	}
}

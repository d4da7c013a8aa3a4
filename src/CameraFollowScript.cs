using UnityEngine;

/// <summary>
/// On a stage: the main camera follows the boss head up and down, kept between minY and maxY.
/// </summary>
public class CameraFollowScript : MonoBehaviour
{
	public float minY;
	public float maxY;
	
	private void LateUpdate()
	{
		if ( PlayScene.instance.GetBoss() == null )
		{
			return;
		}
		
		Transform cam = PlayScene.instance.mainCamera.transform;
		float y = Mathf.Clamp( PlayScene.instance.GetBossHeadTransform().position.y, minY, maxY );
		cam.position = new Vector3( cam.position.x, y, cam.position.z );
	}
}

using UnityEngine;

/// <summary>
/// A stage: registers itself with PlayScene at Start. Things it spawns by default appear above
/// its centre at the weapons' depth.
/// </summary>
public class StageScript : MonoBehaviour
{
	public StageID stageID;
	
	protected Vector3 defaultSpawnPos;
	
	protected virtual void Awake()
	{
		defaultSpawnPos = new Vector3( transform.position.x, transform.position.y + 1f, -0.54f );
	}
	
	protected virtual void Start()
	{
		PlayScene.instance.RegisterStage( this );
	}
}

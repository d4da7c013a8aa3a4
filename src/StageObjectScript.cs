using UnityEngine;

/// <summary>
/// A stage object. PlayScene calls ClickAction() for a touched object whose canClick is set; the
/// subclasses act in ClickAction(began, current). Start, Update and that ClickAction are hooks for
/// the subclasses.
/// </summary>
public class StageObjectScript : MonoBehaviour
{
	protected const float MAX_SWIPE_TIME = 0.3f;
	
	public bool canClick = true;
	public bool canHaveRemains;
	
	protected virtual void Start()
	{
	}
	
	protected virtual void Update()
	{
	}
	
	public virtual void ClickAction()
	{
		ClickAction( transform.position, transform.position );
	}
	
	protected virtual void ClickAction( Vector3 iBeganPos, Vector3 iCurrentPos )
	{
	}
}

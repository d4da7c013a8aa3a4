/// <summary>
/// A weapon the player can hold: it follows the drag state of its DraggableObject (set by
/// PlayScene) and calls OnDragBegin when a drag starts.
/// </summary>
public class MeleeWeaponScript : WeaponScript
{
	protected bool IsBeingDragged { get; set; }
	
	protected override void Update()
	{
		base.Update();
		
		DraggableObject dragger = GetComponent<DraggableObject>();
		bool dragged = dragger != null && dragger.isBeingDragged;
		if ( dragged && !IsBeingDragged )
		{
			OnDragBegin();
		}
		IsBeingDragged = dragged;
	}
	
	protected virtual void OnDragBegin()
	{
		IsBeingDragged = true;
	}
}

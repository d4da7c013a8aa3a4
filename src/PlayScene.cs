using UnityEngine;

/// <summary>
/// The play scene: knows the cameras, the current stage, the boss and the current weapon manager,
/// and turns each touch into a drag (DraggableObject), a click (StageObjectScript with canClick) or
/// a weapon action.
/// </summary>
public class PlayScene : MonoBehaviour
{
	// How far in front of and behind z = 0 a touch reaches.
	private const float TOUCH_DEPTH = 2f;
	
	public static PlayScene instance;
	
	public Camera mainCamera;
	public Camera FPSCamera;
	public CameraShakeScript mainCameraScript;
	public BossScript boss;
	public StageScript currentStage;
	public WeaponManager currentWeaponManager;
	// World y of the stage roof, where falling weapons start.
	public float stageRoofY = 3f;
	
	private WeaponID currentWeaponID;
	private GameObject touchedGO;
	private Vector3 touchBeganPos;
	private DraggableObject draggedObject;
	private Vector3 dragOffset;
	private bool touchClicked;
	
	private void Awake()
	{
		instance = this;
	}
	
	public void RegisterStage(StageScript iStage)
	{
		currentStage = iStage;
	}
	
	public StageScript GetCurrentStage()
	{
		return currentStage;
	}
	
	public StageID GetCurrentStageID()
	{
		return currentStage.stageID;
	}
	
	public BossScript GetBoss()
	{
		return boss;
	}
	
	public BossScript GetCurrentBoss()
	{
		return boss;
	}
	
	public Transform GetBossHeadTransform()
	{
		return boss.headTransform;
	}
	
	public Transform GetBossBodyTransform()
	{
		return boss.bodyTransform;
	}
	
	public WeaponID GetCurrentWeaponID()
	{
		return currentWeaponID;
	}
	
	/// <summary>
	/// Replaces the current weapon manager with the prefab "WeaponManagers/<iWeaponID>".
	/// </summary>
	public void SelectWeapon(WeaponID iWeaponID)
	{
		if (currentWeaponManager != null)
		{
			currentWeaponManager.DeselectWeaponManager();
		}
		currentWeaponID = iWeaponID;
		GameObject managerGO = Instantiate(Resources.Load("WeaponManagers/" + iWeaponID)) as GameObject;
		currentWeaponManager = managerGO.GetComponent<WeaponManager>();
		currentWeaponManager.InitWeaponManager(iWeaponID);
	}
	
	public GameObject InstantiateManagedGO(GameObject iPrefab, Vector3 iPos, Quaternion iRot)
	{
		return Instantiate(iPrefab, iPos, iRot) as GameObject;
	}
	
	public float getStageRoofY()
	{
		return stageRoofY;
	}
	
	/// <summary>
	/// The back wall is the background layer at z = 1 and behind (see WeaponScript.CreateRemains).
	/// </summary>
	public bool IsBackWall(Vector3 iPos)
	{
		return iPos.z >= 1f;
	}
	
	private void Update()
	{
		if (Input.touchCount == 0)
		{
			return;
		}
		Touch touch = Input.GetTouch(0);
		Vector3 pos = mainCamera.ScreenToWorldPoint(touch.position);
		pos.z = 0f;
		TouchType touchType = TouchType.OnMoved;
		if (touch.phase == TouchPhase.Began)
		{
			touchType = TouchType.OnBegan;
			BeginTouch(pos);
		}
		else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			touchType = TouchType.OnEnded;
		}
		
		if (touchClicked)
		{
			return;
		}
		if (draggedObject)
		{
			DragObject(pos, touchType);
		}
		else if (currentWeaponManager != null)
		{
			currentWeaponManager.WeaponManagerAction(touchedGO, touchBeganPos, pos, touchType);
		}
	}
	
	/// <summary>
	/// Looks at every collider whose x-y bounds hold the point: a draggable one is dragged, else a
	/// clickable stage object is clicked, else the frontmost one is the touched object.
	/// </summary>
	private void BeginTouch(Vector3 iPos)
	{
		touchBeganPos = iPos;
		touchedGO = null;
		draggedObject = null;
		StageObjectScript clickedObject = null;
		foreach (Collider col in Physics.OverlapSphere(iPos, TOUCH_DEPTH))
		{
			Bounds bounds = col.bounds;
			if (!col.enabled || !bounds.Contains(new Vector3(iPos.x, iPos.y, bounds.center.z)))
			{
				continue;
			}
			DraggableObject draggable = col.GetComponent<DraggableObject>();
			StageObjectScript stageObject = col.GetComponent<StageObjectScript>();
			if (draggable != null && draggable.isDraggable)
			{
				draggedObject = draggable;
			}
			else if (stageObject != null && stageObject.canClick)
			{
				clickedObject = stageObject;
			}
			if (touchedGO == null || col.transform.position.z < touchedGO.transform.position.z)
			{
				touchedGO = col.gameObject;
			}
		}
		touchClicked = draggedObject == null && clickedObject != null;
		if (draggedObject != null)
		{
			touchedGO = draggedObject.gameObject;
			draggedObject.isBeingDragged = true;
			dragOffset = draggedObject.transform.position - iPos;
		}
		else if (touchClicked)
		{
			clickedObject.ClickAction();
		}
	}
	
	/// <summary>
	/// Moves the dragged object with the finger (a body by its velocity, so it still hits things),
	/// hands the touch to a dragged weapon, and lets go on release.
	/// </summary>
	private void DragObject(Vector3 iPos, TouchType iTouchType)
	{
		Vector3 target = iPos + dragOffset;
		Rigidbody body = draggedObject.rigidbody;
		if (iTouchType == TouchType.OnEnded)
		{
			draggedObject.isBeingDragged = false;
		}
		else if (body != null && !body.isKinematic)
		{
			body.velocity = (target - draggedObject.transform.position) / Time.deltaTime;
		}
		else
		{
			draggedObject.transform.position = target;
		}
		WeaponScript weaponScript = draggedObject.GetComponent<WeaponScript>();
		if (weaponScript != null)
		{
			weaponScript.WeaponAction(touchedGO, touchBeganPos, iPos, iTouchType);
		}
		if (iTouchType == TouchType.OnEnded)
		{
			draggedObject = null;
		}
	}
}

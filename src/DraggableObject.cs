using UnityEngine;

/// <summary>
/// Marks an object the player can drag (boss parts, held weapons). PlayScene sets isBeingDragged
/// while a touch holds it and moves it; isDraggable false keeps touches from taking it.
/// </summary>
public class DraggableObject : MonoBehaviour
{
	public bool isBeingDragged;
	public bool isDraggable = true;
}

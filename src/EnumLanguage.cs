/*
 * Attaches a Language value to a GameObject, settable in the Inspector.
 */
using UnityEngine;

public class EnumLanguage : MonoBehaviour
{
	public Language language; 
}

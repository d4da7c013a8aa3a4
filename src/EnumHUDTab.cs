/*
 * Attaches a HUDTab value to a GameObject, settable in the Inspector.
 */
using UnityEngine;

public class EnumHUDTab : MonoBehaviour
{
    public HUDTab hudTab;
}

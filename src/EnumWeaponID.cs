/*
 * Attaches a WeaponID value to a GameObject, settable in the Inspector.
 */
using UnityEngine;

public class EnumWeaponID : MonoBehaviour
{
    public WeaponID weaponID;   
}

/*
 * Attaches a WeaponCategory and an optional tk2dSprite AssembleIcon to a GameObject.
 */
using UnityEngine;

public class EnumWeaponCategory : MonoBehaviour
{
    public WeaponCategory weaponCategory;
    public tk2dSprite AssembleIcon = null; 
}

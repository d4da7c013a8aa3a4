/*
 * Attaches a StoreCategory value to a GameObject, settable in the Inspector.
 */
using UnityEngine;

public class EnumStoreCategory : MonoBehaviour
{
    public StoreCategory storeCategory;
}

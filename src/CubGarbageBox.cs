/*
 * Shows up to six collected weapon sprites on the sides of a box. The images arrive through
 * SetGarbageImages, and ApplyImagesEnum polls every 0.01 s until they have, then applies them
 * once.
 */
using UnityEngine;
using System.Collections;

public class CubGarbageBox : MonoBehaviour
{
    public tk2dSprite[] boxSides = new tk2dSprite[6];
	 
    private bool isImagesSet;
    private int[] garbageImagesID = new int[6];
    private tk2dSpriteCollectionData[] garbageCollections = new tk2dSpriteCollectionData[6];

    protected void Awake()
    {
		
    }

    protected void Start()
    {
        StartCoroutine(ApplyImagesEnum());
    }

    protected void Update()
    {

    }

    public void SetGarbageImages(int[] iImageID, tk2dSpriteCollectionData[] iCollections)
    {
        // The arrays are kept by reference, so later writes by the caller are seen here until the
        // images are applied.
        garbageImagesID = iImageID;
        garbageCollections = iCollections;
        isImagesSet = true;
    }

    protected IEnumerator ApplyImagesEnum()
    {
        yield return new WaitForSeconds(0.01f);

        if (!isImagesSet)
        {
            StartCoroutine(ApplyImagesEnum());
        }
        else
        {
            float max = 0.15f;
            for(int i=0; i<boxSides.Length; i++) {

                // Slots with a null collection or a zero sprite ID keep their existing sprite but
                // are still resized and rotated.
                if (i < garbageImagesID.Length && i < garbageCollections.Length && 
				    garbageCollections[i] != null && garbageImagesID[i] != 0) {
                    boxSides[i].SetSprite(garbageCollections[i], garbageImagesID[i]);
                }
				
                float w = boxSides[i].GetBounds().size.x;
                float h = boxSides[i].GetBounds().size.y;
				
                float scale = 1;
				
                // Shrinks the longer side to 0.15 without enlarging small sprites; e.g. bounds of
                // 0.3 by 0.1 give scale 0.5.
                if(w > h) {
                    if(w > max) scale = max / w;
                } else {
                    if(h > max) scale = max / h;
                }
				
                boxSides[i].scale = new Vector3(scale, scale, scale);
				
                Quaternion sideRot = boxSides[i].transform.localRotation;
                Vector3 eulerAngle = sideRot.eulerAngles;
                // Each side is tilted 45 degrees about z.
                eulerAngle.z = 45;
                sideRot.eulerAngles = eulerAngle;
                boxSides[i].transform.localRotation = sideRot;
				
            }
         
        }
    }

}

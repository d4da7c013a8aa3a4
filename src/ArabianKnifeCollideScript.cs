using UnityEngine;

public class ArabianKnifeCollideScript : MonoBehaviour
{
	public GameObject explosionPS;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	protected virtual void OnTriggerEnter(Collider iCollider)
	{		
		// Ignores any knife-named object so knives do not burst on each other.
		if( !iCollider.gameObject.name.Contains("ArabianKnife") )
		{
			PlayScene.instance.InstantiateManagedGO (explosionPS, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
	}
}

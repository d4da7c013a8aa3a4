/*
 * Draws a rope as a line through the positions of its sections, refreshing them at most once per
 * updateRate seconds.
 */
using UnityEngine;

public class TestRopeWeaponScript : MonoBehaviour
{
    public GameObject[] ropeSections;
    LineRenderer theRenderer;
    protected double timestamp;
	public double updateRate = 0.02f;
	
    void Start() {
        theRenderer = gameObject.GetComponent<LineRenderer>();
        theRenderer.SetPosition(0, transform.position);
        // Point 0 starts at this object, and Update later replaces it with the first section; the
        // LineRenderer needs a position for every section index.
        for (int i = 1; i < ropeSections.Length; i++) {
            theRenderer.SetPosition(i, ropeSections[i].gameObject.transform.position);
        }
    }

    void Update() {
        if (UnityEngine.Time.time - timestamp > updateRate) {
            timestamp = UnityEngine.Time.time;
            for (int i = 0; i < ropeSections.Length; i++) {
                theRenderer.SetPosition(i, ropeSections[i].gameObject.transform.position);
            }
        }
    }
}

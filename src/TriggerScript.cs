/*
 * Holds arrays of objects to activate, deactivate, enable or destroy, plus dialog names, delays
 * and a passage count. On Start it disables itself. It logs an error for each objectsToActivate
 * entry tagged Waypoints or placed under a parent named Waypoints.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour {

	public float delay;
	public GameObject[] objectsToActivate;
	public GameObject[] objectsToDeactivate;
	public GameObject[] objectsToEnableOnly;
	public GameObject[] objectsToDestroy;
	public string[] dialogToActivate;
	public float dialogDelay;
	public int requiredPassages;

	void Start () {
		enabled = false;
		foreach(GameObject go in objectsToActivate) {
			if(go != null) {
				if(go.tag == "Waypoints" || (go.transform.parent != null && go.transform.parent.name == "Waypoints")) {
					Debug.LogError(go.name + " must be a GameObject! Here, it's a Waypoint!");
				}
			}
		}
	}
}

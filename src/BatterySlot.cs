/*
 * Sets batteryOut when the object dragged out is the assigned battery, and clears it otherwise.
 */
using UnityEngine;

public class BatterySlot : MonoBehaviour {
	public bool batteryOut;
	public GameObject battery;
	
	void OnDragOut(GameObject draggedObj) {
		Debug.Log("DRAGOUT");
		if(draggedObj == battery) {
			batteryOut = true;
		}
		else {
			batteryOut = false;
		}
	}
}

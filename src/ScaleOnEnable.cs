/*
 * Resets the local scale to scaleToSet each time the object is enabled.
 */
using UnityEngine;

public class ScaleOnEnable : MonoBehaviour {

	public Vector3 scaleToSet;

	void OnEnable () {
		transform.localScale = scaleToSet;
	}
}

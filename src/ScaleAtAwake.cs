/*
 * Sets the object's local scale to scaleToSet once, when it awakes.
 */
using UnityEngine;

public class ScaleAtAwake : MonoBehaviour {

	public Vector3 scaleToSet;

	void Awake () {
		transform.localScale = scaleToSet;
	}
}

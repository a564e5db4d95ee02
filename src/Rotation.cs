/*
 * Spins the object every frame around each selected local axis at rotationSpeed degrees per
 * second; only z is on by default.
 */
using UnityEngine;

public class Rotation : MonoBehaviour {

	public float rotationSpeed;
	public bool x;
	public bool y;
	public bool z = true;

	void Start () {
	
	}
	
	void Update () {
		if (gameObject.activeSelf) {
			transform.Rotate(x ? rotationSpeed * Time.deltaTime : 0, y ? rotationSpeed * Time.deltaTime : 0, z ? rotationSpeed * Time.deltaTime : 0);
		}

	}
}

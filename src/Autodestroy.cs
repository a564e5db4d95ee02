/*
 * Destroys its object `delay` seconds after it is enabled.
 */
using UnityEngine;

public class Autodestroy : MonoBehaviour {
	public float delay = 5;
	
	void OnEnable() {
		Invoke("DestroyNow", delay);
	}
	
	void DestroyNow() {
		Destroy(gameObject);
	}
}

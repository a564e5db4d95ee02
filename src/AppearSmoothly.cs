/*
 * Each enable scales the object up from 0.01 to its Awake scale over 0.2 seconds.
 */
using UnityEngine;

public class AppearSmoothly : MonoBehaviour {
	public Vector3 targetScale = Vector3.one;
    void Awake() {
		targetScale = transform.localScale;
	}
	
	
	public void OnEnable () {
		transform.localScale = Vector3.one*0.01f;
		TweenScale.Begin(gameObject, 0.2f, targetScale);
	}
}

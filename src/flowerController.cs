/*
 * Grows the flower from 1% scale to full size over 0.3 s, then after 0.5 s makes its switch usable
 * and points it at CurtainOpens.
 */
using UnityEngine;

public class FlowerController : MonoBehaviour {

	public void Spawn ()
	{
		transform.localScale = Vector3.one*0.01f;
		TweenScale.Begin(gameObject, 0.3f, Vector3.one);
		// The 0.5 s delay is longer than the 0.3 s tween, so the switch becomes usable only after
		// growth ends.
		Invoke("CanBeUsed", 0.5f);
	}

	public void CanBeUsed ()
	{
		GetComponent<InterrupteurController>().objectsToActivate = new GameObject[] {GameObject.Find("LevelDesign/CameraAnimations/CurtainOpens")};
		GetComponent<InterrupteurController>().SetCanBeUsed(true);
	}


}

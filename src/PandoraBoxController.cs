/*
 * Turns this object into a desk. It plays a dialog, shrinks itself over 0.25 s, spawns the desk
 * prefab and gives it the activation lists, then removes itself and the listed objects. On enable
 * it grows from 0.01 to half scale.
 */
using UnityEngine;

public class PandoraBoxController : MonoBehaviour {

	public Object pupitrePrefab;

	public GameObject[] objectsToActivateWithDesk;
	public GameObject[] objectsToEnableOnlyWithDesk;
	public GameObject[] objectsToDestroyOnTransform;
	public string[] dialogsToActivateWithDesk;

	/// <summary>
	/// The new desk's InterrupteurController is filled in and registered with
	/// OpenCurtainKineController before it scales up. This object is destroyed at 0.26 s, just
	/// after its 0.25 s shrink tween ends.
	/// </summary>
	public void TransformToButton() {
		Controls.Instance.PlayDialog(new string[]{"PandoraTurnsConsole1", "PandoraTurnsConsole2", "PandoraTurnsConsole3"}, 1f, true);
		TweenScale.Begin(gameObject, 0.25f, Vector3.zero);
		// Spawned at this object's x and z with a fixed height of -0.78, then set to 0.01 scale so
		// the following tween grows it to full size.
		GameObject pupitre = Instantiate(pupitrePrefab, new Vector3(transform.position.x, -0.78f, transform.position.z), Quaternion.Euler(Vector3.left)) as GameObject;
		pupitre.name = "PupitrePandora";
		pupitre.transform.localScale = Vector3.one * 0.01f;
		pupitre.GetComponent<InterrupteurController>().objectsToActivate = objectsToActivateWithDesk;
		pupitre.GetComponent<InterrupteurController>().objectsToEnableOnly = objectsToEnableOnlyWithDesk;
		pupitre.GetComponent<InterrupteurController>().dialogToActivate = dialogsToActivateWithDesk;
		pupitre.GetComponent<InterrupteurController>().dialogsCanRepeat = true;
		OpenCurtainKineController.instance.pupitrePandora = pupitre.GetComponent<InterrupteurController>();
		TweenScale.Begin(pupitre.gameObject, 0.25f, Vector3.one);

		// Each listed object is removed at 0.25 s, in step with the shrink tween.
		for(int i=0; i<objectsToDestroyOnTransform.Length; i++) {
			Destroy(objectsToDestroyOnTransform[i], 0.25f);
		}

		Controls.Instance.SetPlayerMustLookDown(true);
		Destroy(gameObject, 0.26f);
	}

	/// <summary>
	/// Starts from 0.01 rather than zero scale and tweens to 0.5 over 0.2 s.
	/// </summary>
	public void OnEnable() {
		transform.localScale = Vector3.one * 0.01f;
		TweenScale.Begin(gameObject, 0.2f, Vector3.one * 0.5f);
	}
}

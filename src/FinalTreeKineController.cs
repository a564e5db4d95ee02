/*
 * Starts the tree ending by enabling the device camera, muting the game camera's listener, running
 * the camera's ending coroutine and finishing the game two seconds later.
 */
using UnityEngine;

public class FinalTreeKineController : MonoBehaviour {

	public DeviceCameraController deviceCamController;

	public void SlowFadeOut ()
	{
		deviceCamController.gameObject.SetActive(true);
		Controls.Instance.gameCamera.GetComponent<AudioListener>().enabled = false;
		deviceCamController.StartCoroutine("TreeEndingRoutine");
		Invoke("EndGame", 2f);
	}

	public void EndGame ()
	{
		Controls.Instance.FinishedGameTreeEnding();
	}
}

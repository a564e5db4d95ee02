/*
 * Activate sets the environment camera's far clip to 500 at once, then after delay seconds plays
 * the dialogs and enables the checkpoint, door and wellies.
 */
using UnityEngine;

public class ShowWhiteDoorController : MonoBehaviour {

	public string[] dialogs;
	public GameObject wellies;
	public GameObject whiteDoor;
	public float delay = 0;
	public Camera envCam;

	public GameObject endCheckpoint;

	public void Activate() {
		Invoke("ShowWhiteDoor", delay);
		envCam.farClipPlane = 500;
	}
	public void ShowWhiteDoor () {
		InGameUIManager.Instance.PlayDialog(dialogs, 0f, true, false);
		endCheckpoint.SetActive(true);
		whiteDoor.SetActive(true);
		wellies.SetActive(true);
	}
}

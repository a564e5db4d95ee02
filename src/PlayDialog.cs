/*
 * When activated, sends its dialog keys to InGameUIManager after an optional one-time delay; an
 * empty list does nothing.
 */
using UnityEngine;

public class PlayDialog : MonoBehaviour {

	public bool canBeRepeated;
	public string[] dialogToActivate;
	/// <summary>
	/// The default of -1, like zero, means no delay.
	/// </summary>
	public float delay=-1;

	public void Activate() {
		if(dialogToActivate.Length > 0) {
			if(delay > 0f) {
				Invoke("Activate", delay);
				delay = 0f;
			} else {
				InGameUIManager.Instance.PlayDialog(dialogToActivate, 0f, canBeRepeated);
			}
		}
	}
}

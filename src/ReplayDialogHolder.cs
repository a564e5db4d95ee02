/*
 * Stores itself as the static Instance in Awake and loads audio data for each listed clip. GetClip
 * and HasDialog scan the list by clip name, skipping null slots; GetClip returns the first match,
 * or null if there is none.
 */
using UnityEngine;

public class ReplayDialogHolder : MonoBehaviour {

	public AudioClip[] dialogsToPreLoad;
	public static ReplayDialogHolder Instance;
	
	public void Awake() {
		Instance = this;
		for (int i = 0; i < dialogsToPreLoad.Length; i++) {
			if (dialogsToPreLoad[i] != null) {
				dialogsToPreLoad[i].LoadAudioData();
			}
		}
	}

	public AudioClip GetClip(string nameToGet) {
		for (int i = 0; i < dialogsToPreLoad.Length; i++) {
			if (dialogsToPreLoad[i] != null && nameToGet == dialogsToPreLoad[i].name) {
				return dialogsToPreLoad[i];
			}
		}
		return null;
	}

	public bool HasDialog(string name) {
		for (int i = 0; i < dialogsToPreLoad.Length; i++) {
			if (dialogsToPreLoad[i] != null && dialogsToPreLoad[i].name == name) {
				return true;
			}
		}
		return false;
	}
}

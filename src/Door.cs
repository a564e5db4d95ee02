using UnityEngine;

/// <summary>
/// A door that DoorManager opens: its Animation's Open clip is played forward, as PorteScript opens a door.
/// </summary>
public class Door : MonoBehaviour {

	public void OpenDoor() {
		Animation anim = GetComponent<Animation>();
		anim["Open"].time = 0.0f;
		anim["Open"].speed = 1.0f;
		anim.CrossFade("Open");
	}
}

/*
 * Halts the player's movement and starts the referenced kinematic, marking it played. A positive
 * delay defers this once through Invoke and is then zeroed.
 */
using UnityEngine;

public class PlayKinematic : MonoBehaviour {

	public float delay;
	public GameObject kineToPlay;

	public void Activate() {
		if(delay <= 0f) {
			KineScript kineScript = kineToPlay.GetComponent<KineScript>();
					// Moving by zero and clearing the movement state stops the character before
					// Controls takes over for the kinematic.
					Controls.Instance.character.Move(new Vector3(0f,0f,0f));
                    Controls.Instance.movingCharacter = false;
					Controls.Instance.movement = Vector3.zero;
					Controls.Instance.PlayKinematic(kineScript.gameObject);
					kineScript.Play();
					kineScript.SetPlayed(true);
		} else {
			Invoke("Activate", delay);
			delay = 0f;
		}
	}
}

/*
 * Plays random footstep clips while the player moves on the ground and can act: Update schedules
 * one delayed step at a time and cancels it when the player stops, leaves the ground or loses
 * control.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

	public AudioClip[] Footsteps;
	private AudioSource footAudio;
	private CharacterController charController;
	private Controls controlScript;
	private float currentDelay = 4.0f;
	private float speed = 1.0f;
	private float delay = 0.2f;
	private bool canPlayFootstep = true;

	void Start () {
		canPlayFootstep = true;
		delay = 0.2f;
		controlScript = GetComponent<Controls>();
		charController = GetComponent<CharacterController>();
		footAudio = transform.FindChild("Foot").GetComponent<AudioSource>();
	}
	
	void Update () {
		if(!controlScript.inKinematic && !controlScript.GetInMiniGame() && !controlScript.GetCameraTransitionState() && controlScript.canControl && controlScript.GetHp() > 0 && charController.isGrounded) { // Détecte si il y a un mouvement ou non
			// Only speeds above 5 units per second count as walking.
			if(Mathf.Abs(charController.velocity.magnitude) > 5.0) // Si bouge, joue l'audio source
			{
				if(canPlayFootstep)
				{
					// The flag stops a new Invoke each frame; PlayFootstepSound sets it back,
					// giving about one step every 0.32 seconds while moving.
					Invoke("PlayFootstepSound", 0.32f);
					canPlayFootstep = false;
				}
			}
			else
			{ // Sinon, stop l'audio source
				CancelInvoke("PlayFootstepSound");
				canPlayFootstep = true;
			}
		} else {
			CancelInvoke("PlayFootstepSound");
			canPlayFootstep = true;
		}
	}

	void PlayFootstepSound()
	{
		footAudio.clip = Footsteps[Random.Range(0, Footsteps.Length)];
		footAudio.Play();
		canPlayFootstep = true;
	}
}

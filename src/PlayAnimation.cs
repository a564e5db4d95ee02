/*
 * Plays an Animator or a legacy Animation clip on demand, forward from Activate or backward from
 * Deactivate, optionally after a one-time delay. Each call also toggles an attached
 * OcclusionPortal. Awake disables the Animator and stops the Animation, so nothing plays until
 * activated.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour {
	new public Animator animator;
	new public Animation animation;
	public AnimationClip defaultClipToPlay;
	public AnimationClip clipToPlay;
	public float delay;
	public bool activateOnEnable;
	public float speed = 1f;
	public bool resetOnActivate = true;

	void Awake() {
		animator = GetComponent<Animator>();
		if(animator != null) {
			animator.enabled = false;
		}
		animation = GetComponent<Animation>();
		if(animation != null) {
			animation.Stop();
		}
	}

	/// <summary>
	/// A positive delay reschedules this same method once and zeroes the delay, so the second call
	/// and all later ones run at once.
	/// </summary>
	public void Activate() {
		if(delay > 0f) {
			Invoke("Activate", delay);
			delay = 0f;
		} else {
			if(!gameObject.activeInHierarchy) {
				gameObject.SetActive(true);
			}
			// An Animator is only enabled, not driven; clipToPlay and speed apply only to the
			// Animation path.
			if(animator != null) {
				animator.enabled = true;
			} else if(animation != null) {
				animation.enabled = true;
				animation[clipToPlay.name].speed = speed;
				// The clip is rewound to 0 unless it is already playing and resetOnActivate is
				// false; in that case it continues from its current time.
				if((animation.GetComponent<Animation>().isPlaying && resetOnActivate) || !animation.GetComponent<Animation>().isPlaying) {
					animation[clipToPlay.name].time = 0f;
				}
				animation.Play(clipToPlay.name);
			}
			if(GetComponent<OcclusionPortal>() != null) {
				GetComponent<OcclusionPortal>().open = !GetComponent<OcclusionPortal>().open;
			}
		}
	}

	/// <summary>
	/// Mirrors Activate with negative speed, starting from the clip's end so it plays backward.
	/// Unlike Activate, it has no delay and does not reactivate the GameObject.
	/// </summary>
	public void Deactivate() {
		if(animator != null) {
			animator.enabled = true;
		} else if(animation != null) {
			if(!animation.enabled) {
				animation.enabled = true;
			}
			animation[clipToPlay.name].speed = -speed;
			if((animation.GetComponent<Animation>().isPlaying && resetOnActivate) || !animation.GetComponent<Animation>().isPlaying) {
				animation.GetComponent<Animation>()[clipToPlay.name].time = animation.GetComponent<Animation>()[clipToPlay.name].length;
			}
			animation.Play(clipToPlay.name);
		}

		// The portal is flipped rather than set, so Activate and Deactivate must alternate to keep
		// it in step.
		if(GetComponent<OcclusionPortal>() != null) {
			GetComponent<OcclusionPortal>().open = !GetComponent<OcclusionPortal>().open;
		}
	}

	public void OnEnable() {
		if(activateOnEnable) {
			Activate();
		}
	}
}

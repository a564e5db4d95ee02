using UnityEngine;

/// <summary>
/// Mirror that turns 90 degrees about y each activation, alternating direction so it swings between
/// two poses.
/// </summary>
public class LightMirrorController : MonoBehaviour
{
	private bool turnedOnce;
	public AudioClip[] rotateSounds;
	
	public void Activate()
	{
		// The sign flips every call, so two activations return it to where it started. A turn still
		// under way counts from its target, not from the angle it has reached.
		TweenRotation turning = this.GetComponent<TweenRotation>();
		float y = turning != null ? turning.to.y : this.transform.eulerAngles.y;
		UITweener tweener = TweenRotation.Begin(this.gameObject, 1.0f, Quaternion.Euler(0, y + (this.turnedOnce ? -90 : 90), 0));
		tweener.method = UITweener.Method.EaseInOut;
		this.turnedOnce = !this.turnedOnce;
		
		this.GetComponent<AudioSource>().clip = this.GetRandomRotateSound();
		this.GetComponent<AudioSource>().Play();
	}
	
	public AudioClip GetRandomRotateSound()
	{
		AudioClip clip = this.rotateSounds[0];
		
		// Integer Range has an exclusive upper bound, so any clip index is valid; an empty array
		// throws at the line above.
		int index = Random.Range(0, this.rotateSounds.Length);
		clip = this.rotateSounds[index];
		
		return clip;
	}
}

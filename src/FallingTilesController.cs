/*
 * Plays a timed collapse sequence. Activate removes any PupitrePandora object and starts a
 * coroutine that waits, opens the start door, switches to the dynamic music, then plays each tile
 * animation in array order with a fixed gap.
 */
using UnityEngine;
using System.Collections;

public class FallingTilesController : MonoBehaviour {

	public float m_delayBetween = 1f;
	public float m_animationSpeed = 1f;
	public Animation[] m_animationsToPlay;
	public Animation startDoor;
	public float m_startDelay;
	public AudioClip dynamicMusic;
	public AudioSource musicSource;
	public AudioClip level1Music;
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one referenced.
	/// </summary>
	public static FallingTilesController Instance;

	void Awake()
	{
		Instance = this;
	}

	public void Activate()
	{
		if(GameObject.Find("PupitrePandora") != null)
			Destroy(GameObject.Find("PupitrePandora"));


		StartCoroutine("MakeTilesFallRoutine");
	}

	IEnumerator MakeTilesFallRoutine()
	{
		// Dialogs stop lowering the volume until the sequence ends. With three animations and a 1
		// s gap, that lasts m_startDelay plus 3 s.
		InGameUIManager.m_reduceVolumeDuringDialogs = false;
		yield return new WaitForSeconds(m_startDelay);
		startDoor.Play();
		musicSource.clip = dynamicMusic;
		musicSource.Play();

		for(int i = 0; i < m_animationsToPlay.Length; i++)
		{
			Animation currentAnimation = m_animationsToPlay[i];

			//On joue l'animation correspondante
			currentAnimation.Play();

			//On attend delayBetween
			yield return new WaitForSeconds(m_delayBetween);
		}
		InGameUIManager.m_reduceVolumeDuringDialogs = true;

	}
}

/*
 * Runs the final faint as a coroutine of short NGUI fade flashes, a long fade, a music fade-out
 * and the game-ending call. It also stores the final box's local position.
 */
using UnityEngine;
using System.Collections;

public class FinalKineController : MonoBehaviour {

	public Transform finalPandorasBox;
	public Transform pandoraFinalParent;


	public void StartFaintEffects ()
	{
		StartCoroutine("FaintEffectsRoutine");
	}

	IEnumerator FaintEffectsRoutine ()
	{
		// Each flash pairs a fade-out with its removal. The waits add up to 18.1 s before
		// FinishedGameLoopEnding is called.
		Controls.Instance.StartNGUIFadeOut(0.1f);
		yield return new WaitForSeconds(0.1f);
		Controls.Instance.RemoveNGUIFadeOut(0.1f);
		yield return new WaitForSeconds(1.2f);
		Controls.Instance.StartNGUIFadeOut(0.2f);
		yield return new WaitForSeconds(0.4f);
		Controls.Instance.RemoveNGUIFadeOut(0.2f);
		yield return new WaitForSeconds(1f);
		Controls.Instance.StartNGUIFadeOut(0.1f);
		yield return new WaitForSeconds(0.6f);
		Controls.Instance.RemoveNGUIFadeOut(1f);
		yield return new WaitForSeconds(2f);
		Controls.Instance.StartNGUIFadeOut(0.1f);
		yield return new WaitForSeconds(0.3f);
		Controls.Instance.RemoveNGUIFadeOut(1f);
		yield return new WaitForSeconds(1f);
		Controls.Instance.StartNGUIFadeOut(5f);

		yield return new WaitForSeconds(10.5f);
		Controls.Instance.ReduceMusicVolume(0f, 5f);
		yield return new WaitForSeconds(1f);
		Controls.Instance.FinishedGameLoopEnding();
	}

	public void SavePandoraPosition ()
	{
		// Saved under a fixed key, so any reader must use the same key name.
		PlayerPrefsExtensions.SetVector3("PandoraLoopEndingDroppedPosition", finalPandorasBox.localPosition);
	}
}

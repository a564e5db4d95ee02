/*
 * Ends the loop-ending path: cancels the Pandora box hint, hides its icon, makes it unusable,
 * records both completion flags and plays the final cutscene.
 */
using UnityEngine;

public class FinalLoopEndingKineController : MonoBehaviour {

	public KineScript finalKineToActivate;
	public BlocScript finalPandorasBox;

	public void Activate ()
	{
		Controls.Instance.CancelInvoke("PlayPadoraBoxHint");
		finalPandorasBox.RemoveActivationIcon();
		finalPandorasBox.SetCanBeUsed(false);
		PlayerPrefsExtensions.SetBool("Game_Finished", true);
		PlayerPrefsExtensions.SetBool("LoopEnding_Finished", true);
		finalKineToActivate.Play();
	}
}

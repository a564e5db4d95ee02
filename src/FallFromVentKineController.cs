/*
 * Runs a falling-vent scene. Playing the vent animation also starts its sound and schedules crash
 * dialog one second later. Fading out adds a soul effect under the in-game UI camera panel, swaps
 * the animated vent for a static one, blocks pausing and disables the listed objects.
 */
using UnityEngine;

public class FallFromVentKineController : MonoBehaviour {

	public GameObject checkpoint;
	public Animation fallingVentAnim;
	public Object SoulEffects;

	public GameObject staticVent;
	 
	private GameObject soulEffectsObject;

	public GameObject[] deactivate;

	public void PlayFallingVentAnim ()
	{
		fallingVentAnim.Play();
		// FallDialogs is invoked by name, so renaming it breaks this delayed call.
		Invoke("FallDialogs", 1f);
		GetComponent<AudioSource>().Play();
	}

	public void FallDialogs ()
	{
		Controls.Instance.PlayDialog(new string[] {"PlatformCrash1", "PlatformCrash2"}, 0f, true, false);
	}

	public void FadeOut ()
	{
		GUIController.Instance.StartScreenFadeOut(50f);
		SetSoulEffects();
		Controls.Instance.pauseButtonAllowed = false;
		Controls.Instance.ShowPauseButton(false);
	}

	public void SetSoulEffects ()
	{
		soulEffectsObject = NGUITools.AddChild(InGameUIManager.Instance.transform.FindChild("Camera/Panel").gameObject, SoulEffects as GameObject);
		soulEffectsObject.transform.localPosition = new Vector3(0f, 0f, 1f);
		soulEffectsObject.SetActive(true);
		Controls.Instance.LooseTazer();
		// Destroys the whole animated vent object, so PlayFallingVentAnim cannot work again after
		// this.
		Destroy(fallingVentAnim.gameObject);
		staticVent.SetActive(true);
		// Started by name on the Controls instance, so the coroutine runs on that object rather
		// than this one.
		Controls.Instance.StartCoroutine("SoulEffectsStartAnimation");
		Controls.Instance.ShowPauseButton(false);
		Controls.Instance.pauseButtonAllowed = false;
		InGameUIManager.Instance.ShowJumpHelp(false);
		// Every element must be assigned, since a null entry would throw here.
		foreach (GameObject g in deactivate)
		{
			g.SetActive(false);
		}
	}


}

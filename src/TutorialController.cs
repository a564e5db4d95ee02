/*
 * A tutorial panel whose text comes from Localization using m_type's name plus "_Layer" and a
 * platform suffix, falling back to "_Layer_Mobile". Show activates the panel, restarts its
 * typewriter effect and fades it in over 0.2 s. Hide fades it out and then deactivates it.
 */
using UnityEngine;
using System.Collections;

public class TutorialController : MonoBehaviour
{
	public InGameUIManager.Tutorials m_type;
	
    public UISprite m_background;    
    public UILabel m_label;
	
	private string textToDisplay = string.Empty;

	public virtual void UpdateText()
	{

		// If neither key exists, the previous text is kept, which is empty at first.
		if(Localization.Exists(m_type.ToString()+"_Layer"+ MenuController.GetPlatformLocalizationSuffix()))
			textToDisplay = Localization.Get(m_type.ToString()+"_Layer"+ MenuController.GetPlatformLocalizationSuffix());
		else if(Localization.Exists(m_type.ToString()+"_Layer_Mobile"))
			textToDisplay = Localization.Get(m_type.ToString()+"_Layer_Mobile");
		if (m_type == InGameUIManager.Tutorials.JUMP && MenuController.controllerConnected && MenuController.UsingKeyboardOrController) {
			// For JUMP with a controller, the active device's Action1 button name is placed
			// between the Part1 and Part2 strings.
			textToDisplay = Localization.Get (m_type.ToString () + "_Layer" + MenuController.GetPlatformLocalizationSuffix () + "_Part1") + InControl.InputManager.ActiveDevice.Action1.Handle + Localization.Get (m_type.ToString () + "_Layer" + MenuController.GetPlatformLocalizationSuffix () + "_Part2");
		}

		m_label.text = textToDisplay;

		
	}


	public virtual void Show()
    {
        gameObject.SetActive(true);
		// Stops a pending hide so it cannot deactivate the panel shown again.
		StopAllCoroutines();
		StartCoroutine("ShowRoutine");
	}

	IEnumerator ShowRoutine()
	{
		UpdateText ();
		m_label.gameObject.GetComponent<TypewriterEffect>().ResetToBeginning();
		gameObject.GetComponent<UIPanel>().alpha = 0;
		TweenAlpha.Begin(gameObject, 0.2f, 1);
		yield return null;
	}

	public virtual void Hide()
	{
		StopAllCoroutines();
		// Coroutines cannot start on an inactive object, so hiding a panel that is already hidden
		// does nothing.
		if (gameObject.activeInHierarchy) StartCoroutine("HideRoutine");
	}

	IEnumerator HideRoutine()
	{
		TweenAlpha.Begin(gameObject, 0.2f, 0);
		// Waits as long as the fade before deactivating.
		yield return new WaitForSeconds(0.2f);
		gameObject.SetActive(false);
	}
}

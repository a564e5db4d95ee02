/*
 * Sets this object's UILabel to the localized welcome-back text when LoopEnding_Finished is stored
 * as true, and to the plain welcome text otherwise.
 */
using UnityEngine;

public class WelcomeOrWelcomeBack : MonoBehaviour {

	void Start () {
		bool finished = false;
		if (PlayerPrefs.HasKey ("LoopEnding_Finished")) 
		{
			if(PlayerPrefsExtensions.GetBool ("LoopEnding_Finished"))
			{
				finished = true;
			}
		}
		
		if (finished) {
			GetComponent<UILabel>().text = Localization.Get ("WelcomeBackString");
		} else {
			GetComponent<UILabel>().text = Localization.Get ("WelcomeString");
		}
	}
}

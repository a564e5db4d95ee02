/*
 * Sets the attached label once on enable and then disables itself. A signed-in mobile player with
 * a display name gets that name wrapped in before and after. Otherwise the label gets a localized
 * line chosen by the level or a saved flag.
 */
using UnityEngine;
using Trollpants.CloudOnce;

public class PlayerName : MonoBehaviour {
	public string before = string.Empty;
	public string after = string.Empty;

	private void OnEnable() {
		if(Application.isMobilePlatform && Cloud.Provider.IsSignedIn && Cloud.Provider.PlayerDisplayName != string.Empty) {
			GetComponent<UILabel>().text = string.Concat(before, Cloud.Provider.PlayerDisplayName, after);
		} else if(Application.loadedLevel == 5 || (PlayerPrefs.HasKey("LoopEnding_Finished") && PlayerPrefsExtensions.GetBool("LoopEnding_Finished"))) {
			GetComponent<UILabel>().text = Localization.Get("HopeStillOk");
		} else {
			GetComponent<UILabel>().text = Localization.Get("HopeOk");
		}
		enabled = false;
	}
}

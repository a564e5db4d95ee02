/*
 * Writes the signed-in mobile player's non-empty display name, wrapped in before and after, into
 * the label; otherwise leaves the text unchanged, then disables itself.
 */
using UnityEngine;
using Trollpants.CloudOnce;

public class PlayerNameOnBook : MonoBehaviour {
	public string before = string.Empty;
	public string after = string.Empty;

	private void OnEnable() {
		if(Application.isMobilePlatform && Cloud.Provider.IsSignedIn && Cloud.Provider.PlayerDisplayName != string.Empty) {
			GetComponent<UILabel>().text = string.Concat(before, Cloud.Provider.PlayerDisplayName, after);
		}
		enabled = false;
	}
}

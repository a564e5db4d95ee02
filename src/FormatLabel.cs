using UnityEngine;

/// <summary>
/// Formats the text of the UILabel beside it: the "\n" escapes that a localized text holds become line breaks.
/// </summary>
public class FormatLabel : MonoBehaviour {

	public void Refresh() {
		UILabel label = GetComponent<UILabel>();
		if (label != null) {
			label.text = label.text.Replace("\\n", "\n");
		}
	}
}

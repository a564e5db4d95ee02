/*
 * Configures and shows a modal popup. SetPopup fills the localized title and content, turns on
 * only the requested button types, and may swap the content label for a child group named after
 * the title ID. Show and Hide run the scale tween and the occluder fade forward or back. GetButton
 * searches only the buttons turned on by the last SetPopup, so it must follow that call.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupController : MonoBehaviour {
	public UILabel m_titleLabel;
	public UILabel m_contentLabel;
	public List<ButtonController> m_buttons;
	public GameObject m_occluder;

	/// <summary>
	/// Rebuilt by each SetPopup; null until the first call.
	/// </summary>
	private List<ButtonController> m_activeButtons;

	public GameObject m_specificElements;


	#region Public

	public void SetPopup(string _titleID, string _contentID, List<ButtonController.Type> _buttons) {
		m_contentLabel.gameObject.SetActive(true);
		for(int i=0; i<m_specificElements.transform.childCount; i++) {
			m_specificElements.transform.GetChild(i).gameObject.SetActive(false);
		}

		m_titleLabel.text = Localization.Get(_titleID);
		m_contentLabel.text = Localization.Get(_contentID);
		DeactivateAllButtons();
		m_activeButtons = new List<ButtonController>();
		// For each requested type, every matching button in m_buttons is enabled and recorded; a
		// type with no match is skipped.
		for(int i=0; i<_buttons.Count; i++) {
			for(int j=0; j<m_buttons.Count; j++) {
				if(m_buttons[j].m_type == _buttons[i]) {
					m_buttons[j].gameObject.SetActive(true);
					m_activeButtons.Add(m_buttons[j]);
				}
			}
		}

		// The title ID with "_Title" removed names the child group, so "X_Title" looks for a child
		// "X". When found, that group replaces the content label.
		Transform specificElementsTransform = m_specificElements.transform.FindChild(_titleID.Replace("_Title", ""));
		if(specificElementsTransform != null) {
			m_contentLabel.gameObject.SetActive(false);
			specificElementsTransform.gameObject.SetActive(true);
		}
	}

	public void Hide() {
		GetComponent<TweenScale>().PlayReverse();
		m_occluder.GetComponent<TweenAlpha>().PlayReverse();
		gameObject.SetActive(false, GetComponent<TweenScale>().duration, true, false);
	}

	public void Show() {
		gameObject.SetActive(true);
		GetComponent<TweenScale>().PlayForward();
		m_occluder.GetComponent<TweenAlpha>().PlayForward();
	}

	/// <summary>
	/// Returns null if the type was not among the buttons turned on by the last SetPopup.
	/// </summary>
	public GameObject GetButton(ButtonController.Type _typeToGet) {
		GameObject targetButton = null;
		for(int i=0; i<m_activeButtons.Count; i++) {
			if(m_activeButtons[i].m_type == _typeToGet) {
				targetButton = m_activeButtons[i].gameObject;
				break;
			}
		}
		return(targetButton);
	}

	#endregion

	#region Private

	private void DeactivateAllButtons() {
		for(int i=0; i<m_buttons.Count; i++) {
			m_buttons[i].gameObject.SetActive(false);
		}
	}

	#endregion
}

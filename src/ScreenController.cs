/*
 * Shows and hides a UI screen by playing the Screen_Show animation forward or backward on its
 * content, with m_shown holding the current state. Showing restarts an optional typewriter effect
 * and refreshes any child FormatLabel. SetLocalizedText sets the text key of a child label.
 */
using UnityEngine;

public class ScreenController : MonoBehaviour {
	
	public Transform m_content;
	public Animation m_contentAnim;
	public TypewriterEffect m_typeWriter;
	public bool shownAtStart = true;
	private bool m_shown = true;
	
	/// <summary>
	/// Content always starts collapsed to zero scale, so a shown-at-start screen grows in from
	/// nothing.
	/// </summary>
	private void OnEnable()
	{
		
		
		if (!shownAtStart) {
			m_content.localScale=Vector3.zero;
			m_shown = false;
		} else {
			m_content.localScale=Vector3.zero;
			m_contentAnim["Screen_Show"].speed = 1f;
			m_contentAnim.Play("Screen_Show");
			m_shown = true;
			if(m_typeWriter) {
				m_typeWriter.ResetToBeginning();
				m_typeWriter.enabled=false;
				m_typeWriter.enabled=true;			
			}
		}
		FormatLabel f = transform.GetComponentInChildren<FormatLabel>();
		if(f!=null) {
			f.Refresh();
		}

	}

	/// <summary>
	/// Acts as a toggle: a hidden screen is shown, and a shown one is passed to Deactivate.
	/// </summary>
	public void Activate () {
		if(!gameObject.activeInHierarchy) {
			// SetActive(true) runs OnEnable at once, so m_shown already reflects shownAtStart by
			// the check below.
			gameObject.SetActive(true);
			m_content.localScale=Vector3.zero;
			// OnEnable has already shown a screen shown at start.
			if (m_shown) return;
		}
		if (!m_shown) {
			m_contentAnim["Screen_Show"].speed = 1f;
			m_contentAnim.Play("Screen_Show");
			m_shown = true;
			if(m_typeWriter) {
				m_typeWriter.ResetToBeginning();
				m_typeWriter.enabled=false;
				m_typeWriter.enabled=true;			
			}
			FormatLabel f = transform.GetComponentInChildren<FormatLabel>();
			if(f!=null) {
				f.Refresh();
			}
			return;
		}
		Deactivate();
	}

	public void Deactivate () {
		if (m_shown) {
			// A speed of -1 runs the same clip backwards to shrink the content.
			m_contentAnim["Screen_Show"].speed = -1f;
			m_contentAnim.Play("Screen_Show");
			m_shown = false;
		}
		else {
			// Deactivate also toggles; this cannot loop, because Activate finds m_shown false and
			// shows.
			Activate();
		}
	}

	public void SetLocalizedText(string key)
	{
		UILocalize loc = GetComponentInChildren<UILocalize>();
		if(loc) {
			loc.key = key;
			// Turning the object off and on makes the localize component apply the new key.
			loc.gameObject.SetActive(false);
			loc.gameObject.SetActive(true);
		} else if(GetComponentInChildren<UILabel>()) {
			GetComponentInChildren<UILabel>().text = key;
		}
		FormatLabel f = transform.GetComponentInChildren<FormatLabel>();
		if(f!=null) {
			f.Refresh();
		}
	}

}

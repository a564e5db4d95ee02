/*
 * An input field for the birth year stored under "Player_Birth_Year". On enable or select it loads
 * the saved value, or a localized placeholder, and keeps it as `original`. On mobile, a click
 * opens a numeric keyboard whose text is copied to the label each OnGUI pass until it closes.
 * Check saves a valid four-character value and notifies Controls, or otherwise restores
 * `original`.
 */
using UnityEngine;
using System.Text;

public class BirthYearValidator : MonoBehaviour {
	public bool hasBeenChanged;
	public string original = string.Empty;
	TouchScreenKeyboard keyboard;
	
	void Awake()
	{
	}
	
	void OnGUI()
	{
		if(keyboard != null)
		{
			transform.FindChild("Label").GetComponent<UILabel>().text = keyboard.text;
			// Done, inactive and cancelled all end editing the same way: the keyboard text stays
			// in the label and is submitted, even after a cancel.
			if(keyboard.done || !keyboard.active || keyboard.wasCanceled) {
				OnValueChange();
				transform.FindChild("Label").GetComponent<UILabel>().text = keyboard.text;
				keyboard = null;
				OnSubmit();
			}
		}
	}
	
	void OnEnable()
	{
		if(!PlayerPrefs.HasKey("Player_Birth_Year") || PlayerPrefs.GetString("Player_Birth_Year") == string.Empty) {
			GetComponent<UIInput>().value = Localization.Get("YearSign");
			transform.FindChild("Label").GetComponent<UILabel>().text = Localization.Get("YearSign");
			original = Localization.Get("YearSign");
		} else {
			GetComponent<UIInput>().value = PlayerPrefs.GetString("Player_Birth_Year");
			transform.FindChild("Label").GetComponent<UILabel>().text = PlayerPrefs.GetString("Player_Birth_Year");
			original = PlayerPrefs.GetString("Player_Birth_Year");
		}
		hasBeenChanged = false;
	}
	
	public void OnClick() {
		if(Application.isMobilePlatform) {
			keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.NumberPad, false, false, false, false, string.Empty);
		}
	}
	
	public void OnValueChange()
	{
		hasBeenChanged = true;
	}
	
	public void OnSelect(bool state)
	{
		// Losing focus submits only after a change; gaining focus reloads the saved value.
		if(!state)
		{
			if(hasBeenChanged)
			{
				OnSubmit();
			}
		}
		else
		{
			OnEnable();
		}
	}
	
	public void OnSubmit()
	{
		Debug.Log ("SUBMIT BIRTH YEAR");
		Check();
	}

	public void Check() {
		if(gameObject.activeInHierarchy) {
			string value = transform.FindChild("Label").GetComponent<UILabel>().text;
			
			// A value that is not exactly four characters, or that is a placeholder, is rejected.
			// The field then reverts to `original`, which is saved again only if it is itself a
			// valid year.
			if(value.Length != 4 || value == string.Empty || value == "YYYY"|| value == "JJJJ")
			{
				transform.FindChild("Label").GetComponent<UILabel>().text = original;
				GetComponent<UIInput>().value = original;
				if(original != string.Empty && original.Length == 4 && original != "YYYY" && original != "JJJJ") {
					PlayerPrefs.SetString("Player_Birth_Year", original);
				}
			}
			else if(value != string.Empty && value != "YYYY"&& value != "JJJJ")
			{
				PlayerPrefs.SetString("Player_Birth_Year", value);
				GetComponent<UIInput>().value = value;
				if(Controls.Instance != null) {
					Controls.Instance.OnBirthYearChanged();
				}
			}
		}
	}
}

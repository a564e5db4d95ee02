/*
 * Fills an options entry's title and value labels, either from a localization key through
 * Localization.Get or from literal text.
 */
using UnityEngine;

public class OptionsButton : MonoBehaviour 
{
	public UILabel titleLabel;
	public UILabel valueLabel;
	
	public void SetValue(string valueID)
	{
		this.valueLabel.text = Localization.Get(valueID);	
	}
	
	public void SetText(string text)
	{
		// Unlike SetValue, the string is shown exactly as given, with no lookup.
		this.valueLabel.text = text;
	}
	
	public void SetTitleValue(string valueID)
	{
		this.titleLabel.text = Localization.Get(valueID);	
	}
	
	public void SetTitleText(string text)
	{
		this.titleLabel.text = text;
	}
}

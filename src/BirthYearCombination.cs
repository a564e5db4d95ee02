/*
 * On enable, builds the four-digit KeycodeController combination from the stored birth year. It
 * falls back to a fixed code when no year is stored, or when the value is shorter than four
 * characters or is a placeholder.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class BirthYearCombination : MonoBehaviour {
	KeycodeController _keyCode;
	string finalCode = string.Empty;
	List<int> combination;
	
	public void OnEnable()
	{
		if(PlayerPrefs.HasKey("Player_Birth_Year")) {
			finalCode = PlayerPrefs.GetString("Player_Birth_Year");
		}
		else {
			finalCode = "2016";
		}
		if(finalCode.Length < 4 || finalCode == "YYYY" || finalCode == "AAAA" || finalCode == string.Empty) {
			finalCode = "2016";
		}
		_keyCode = GetComponent<KeycodeController>();
		combination = new List<int>();

		int first = 2;
		int second = 0;
		int third = 1;
		int last = 6;
		// Each of the first four characters becomes one digit, so "1234" gives [1, 2, 3, 4]. A
		// non-digit character yields 0, because TryParse sets its output to 0 on failure.
		if(finalCode.Length >= 4) {
			Int32.TryParse(finalCode[0].ToString(), out first);
			Int32.TryParse(finalCode[1].ToString(), out second);
			Int32.TryParse(finalCode[2].ToString(), out third);
			Int32.TryParse(finalCode[3].ToString(), out last);
		}
		
		
		combination.Add(first);
		combination.Add(second);
		combination.Add(third);
		combination.Add(last);
		_keyCode.keycode.combination = combination;

	}
}

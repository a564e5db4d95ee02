/*
 * Stores bools and Vector3s in PlayerPrefs: a bool becomes int 1 or 0, and a Vector3 becomes three
 * floats under the key with _X, _Y and _Z appended.
 */
using UnityEngine;

public static class PlayerPrefsExtensions 
{
	public static void SetBool(string key, bool valueToSet)
	{
		int valueToSetInt = 0;
		if (valueToSet)
		{
			valueToSetInt = 1;
		}

		PlayerPrefs.SetInt (key, valueToSetInt);
	}
	
	public static void SetVector3 (string key, Vector3 valueToSet)
	{
		PlayerPrefs.SetFloat (key + "_X", valueToSet.x);
		PlayerPrefs.SetFloat (key + "_Y", valueToSet.y);
		PlayerPrefs.SetFloat (key + "_Z", valueToSet.z);
	}
	
	public static Vector3 GetVector3 (string key)
	{
		// A missing component key reads as 0, so an unsaved vector comes back as zero.
		return new Vector3 (PlayerPrefs.GetFloat (key + "_X"), PlayerPrefs.GetFloat (key + "_Y"), PlayerPrefs.GetFloat (key + "_Z"));
	}

	public static bool GetBool (string key)
	{
		// A missing key reads as 0, and any stored value other than 1 reads as false.
		int valueToGet = PlayerPrefs.GetInt (key);
		if (valueToGet == 1) {
			return true;
		} else {
			return false;
		}
	}
}

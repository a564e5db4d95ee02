using UnityEngine;

/// <summary>
/// Lookups scan linearly by clip name, and null entries are skipped.
/// </summary>
public class DialogHolder : MonoBehaviour {

	public AudioClip[] dialogsToPreLoad;
	public static DialogHolder Instance;

	// Use this for initialization
	public void Awake () 
	{
		Instance = this;
	}

    // Returns the referenced Sound clip with the referenced name. Returns null if we can't find it.
    public AudioClip GetClip(string nameToGet)
    {
        // Returns the first match; with duplicate names, later clips are never returned.
        for (int i = 0; i < dialogsToPreLoad.Length; i++)
        {
            if (dialogsToPreLoad[i] != null)
            {
                if (nameToGet == dialogsToPreLoad[i].name)
                {
                    return dialogsToPreLoad[i];
                }
            }
        }
       
        return null;
    }

    public bool HasDialog(string name)
    {
		for (int i = 0; i < dialogsToPreLoad.Length; i++)
        {
			if (dialogsToPreLoad[i] != null)
            {
				if (dialogsToPreLoad[i].name == name)
                {
					return true;
                }
            }
        }
        return false;
    }
}

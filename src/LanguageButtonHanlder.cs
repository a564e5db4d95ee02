using UnityEngine;

/// <summary>
/// Language button hanlder.
/// </summary>
public class LanguageButtonHanlder : MonoBehaviour
{	
	[HideInInspector] public Trigger trigger;
	private Controls controlScript;

    /// <summary>
    /// Called on start.
    /// </summary>
	private void Start()
	{
		// The player lookup is skipped in the scene named "Menu".
		if (Application.loadedLevelName != "Menu")
		{
			controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").transform.FindChild("Player").GetComponent<Controls>();
		}
	}

    /// <summary>
    /// Called every frame.
    /// </summary>
	private void Update(){
	}

    /// <summary>
    /// Called when trigger for button is clicked.
    /// </summary>
	private void OnClick(){
	}

    /// <summary>
    /// Enum used for trigger.
    /// </summary>
    public enum Trigger{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
}

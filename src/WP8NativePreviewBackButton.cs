using UnityEngine;

// simple class for preview Windows Phone 8 native features
public class WP8NativePreviewBackButton : WPNFeaturePreview
{
	// First scene name
	private string initalSceneName = "scene";
	
	public static WP8NativePreviewBackButton Create() {
		
		return new GameObject("BackButton").AddComponent<WP8NativePreviewBackButton>();
		
	}
	
	void Awake()
	{		
		DontDestroyOnLoad(gameObject);
		// DontDestroyOnLoad keeps this object across loads, so the scene open at wake stays the
		// back target.
		initalSceneName = Application.loadedLevelName;
	}
	
	void OnGUI()
	{		
		float size = 120;
		
		
		// A 120 wide, 48 tall button, 144 pixels from the right edge and 24 down.
		float currPos = Screen.width - size*1.2f;
		float lineHeight = size*0.2f;
		
		//If current level != first level
		if(!Application.loadedLevelName.Equals(initalSceneName))
		{
			// Back button
			Color defaultColor = GUI.color;
			
			GUI.color = Color.green;
			
			if(GUI.Button(new Rect(currPos, lineHeight,size, size*0.4f), "Back")) 
			{
				Application.LoadLevel(initalSceneName);
			}
			
			GUI.color = defaultColor;
		}
	}
}

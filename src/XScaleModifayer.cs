/*
 * Rescales the object so its bounds width equals XMaxSize percent of the screen width. This runs
 * once in Awake and again on every FixedUpdate unless calulateStartOnly is set.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour {
	public bool scaleDownOnly;
	public bool calulateStartOnly;
	public float XMaxSize = 10.0f;
	
	void Awake(){
		Calculate();	
	}
	
	void FixedUpdate(){
		if (!calulateStartOnly) Calculate();
	}
	
	public void Calculate(){
		Rect bounds = PreviewScreenUtil.getObjectBounds(this.gameObject);
		
		// XMaxSize is a percentage: a 1920-pixel screen with the default of 10 gives 192.
		var maxWidth = (Screen.width/100f) * XMaxSize;
		// With scaleDownOnly set, objects already narrower than the limit are left alone; wider
		// ones still shrink.
		if (bounds.width < maxWidth && scaleDownOnly) return;
		
		// The ratio multiplies the whole localScale vector, so y and z change with x. A bounds
		// width of 384 against a limit of 192 halves all three.
		var newScale = maxWidth / bounds.width;
		this.transform.localScale = (this.transform.localScale*newScale);
	}
}

/*
 * Each frame, fits this camera's viewport to the screen rectangle spanned by two transforms as
 * seen by the source camera. The orthographic size follows the rectangle's height. The camera is
 * disabled while topLeft is inactive, and nothing changes if either transform is unset.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it sync up with the target camera every frame.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		// The main camera is used when no source camera is assigned.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if(topLeft != null && bottomRight != null)
		{
			if(topLeft.gameObject.activeInHierarchy)
			{
				Vector3 topLeftPos	= sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 bottomRightPos	= sourceCamera.WorldToScreenPoint(bottomRight.position);
				
				// On a 1000x800 screen, with topLeft at (100,600) and bottomRight at (500,200),
				// the rect is x 0.1, y 0.25, width 0.4, height 0.5. With fullSize 1, the size is
				// 0.5.
				Rect rect = new Rect(
					(topLeftPos.x)/ Screen.width, 
					(bottomRightPos.y) / Screen.height, 
					(bottomRightPos.x - topLeftPos.x) / Screen.width,
					(topLeftPos.y - bottomRightPos.y) / Screen.height
				);
				
				float size = fullSize*rect.height;
				
				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}

}

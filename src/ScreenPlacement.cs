/*
 * Moves an object so it sits at one of nine screen anchors (corners, edge midpoints or centre),
 * optionally inset by a pixel offset, as seen through a given camera or through Camera.main. All
 * eight public overloads, for GameObject and Transform, forward to DoScreenPlacement. When an
 * argument is omitted they pass a zero offset or Camera.main. DoScreenPlacement builds a
 * screen-space point from Screen.width, Screen.height and the offset, keeps the target's depth
 * relative to the camera, and converts that point to world space before writing it to the
 * position.
 */
using UnityEngine;

public enum ScreenPosition{
	UpperLeft,
	UpperMiddle,
	UpperRight,
	Left,
	Middle,
	Right,
	LowerLeft,
	LowerMiddle,
	LowerRight
}

public static class ScreenPlacementExtension{
	/// <summary>
	/// Overloads without a camera argument read Camera.main, which is null when no enabled camera
	/// is tagged MainCamera; the call then fails inside DoScreenPlacement.
	/// </summary>
	public static void ScreenPlacement(this GameObject target, ScreenPosition position){
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}

	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera){
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge) {
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera) {
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position){
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}

	public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera){
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge) {
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera) {
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}
	
	private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera) {
		Vector3 finalPos = Vector3.zero;
		// Depth handed to ScreenToWorldPoint, taken as the world z difference. A camera at z -10
		// and a target at z 0 give 10, so the target keeps its z when the camera faces along +z.
		float dist = -renderingCamera.transform.position.z + target.position.z;
		
		// Screen coordinates start at the lower left, so the offsets push inward. x is added from
		// the left edge and subtracted from the right, and y is subtracted from the top. In the
		// middle row y is also subtracted, so a positive y moves the point down. For UpperRight on
		// an 800x600 screen with offset (20, 30), the point is (780, 570).
		switch(position) {
		case ScreenPosition.UpperLeft:
			finalPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, dist));
				break;
			case ScreenPosition.UpperMiddle:
				// Screen.width/2 is integer division, so an odd width such as 1081 yields column
				// 540.
				finalPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width/2) + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, dist));
				break;
			case ScreenPosition.UpperRight:
				finalPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, dist));
				break;
			case ScreenPosition.Left:
				finalPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, (Screen.height/2) - pixelsFromEdge.y, dist));
				break;
			case ScreenPosition.Middle:
				finalPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width/2) + pixelsFromEdge.x, (Screen.height/2) - pixelsFromEdge.y, dist));
				break;
			case ScreenPosition.Right:
				finalPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, (Screen.height/2) - pixelsFromEdge.y, dist));
				break;
			case ScreenPosition.LowerLeft:
				finalPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, dist));
				break;
			case ScreenPosition.LowerMiddle:
				finalPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width/2) + pixelsFromEdge.x, pixelsFromEdge.y, dist));
				break;
			case ScreenPosition.LowerRight:
				finalPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, dist));
				break;
		}
		
		// An enum value outside the nine cases, cast from an int, matches no case and leaves
		// finalPos at the world origin.
		target.transform.position = finalPos;
	}
}

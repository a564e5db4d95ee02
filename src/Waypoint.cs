/*
 * Defines one stop of a platform route. It holds how long to wait there, which waypoint follows, a
 * speed multiplier for travel toward it, and a one-time hide flag; MovingPlatformController reads
 * all of these. The component disables itself on Start. In the editor it draws each sibling under
 * its parent as a small cube linked to the next sibling, in the selected or unselected color.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {

	public float waitHere;
	public GameObject nextWaypoint;
	public bool deactivateAfterFirstMove;

	//Script Gizmos
	public Color unselectedColor;
	public Color selectedColor;
	public GameObject[] checkpoints;
	public float speedMultiplier = 1;


	void Start () {
		enabled = false;
	}
	
	void Update () {
	
	}


	public void OnDrawGizmos()
	{
		OnDrawGizmos(false);
	}

	public void OnDrawGizmosSelected()
	{
		OnDrawGizmos(true);
	}

	public void OnDrawGizmos(bool selected)
	{
		unselectedColor = new Color(1f, 0.8f, 0.2f, 0.9f);
		unselectedColor = new Color(1f, 0.8f, 0.2f, 0.4f);
		// Siblings are gathered in hierarchy order rather than by nextWaypoint, so the drawn loop
		// follows child order.
		checkpoints = new GameObject[transform.parent.childCount];
		for (int i = 0; i < transform.parent.childCount; i++) {
			checkpoints[i] = transform.parent.GetChild(i).gameObject;
		}

		if (checkpoints == null)
			return;

		//color
		if (selected)
		{
			Gizmos.color = new Color(selectedColor.r, selectedColor.g, selectedColor.b, selectedColor.a);
		}
		else
		{
			Gizmos.color = new Color(unselectedColor.r, unselectedColor.g, unselectedColor.b, unselectedColor.a);
		}

		for (int i = 0; i < checkpoints.Length; i++) {
			if (checkpoints[i] != null) {
				Vector3 size = new Vector3(0.3f, 0.3f, 0.3f);
				Gizmos.DrawCube(checkpoints[i].transform.position, size);
				// The modulo links the last child back to the first; with three children, index 2
				// connects to index 0.
				Gizmos.DrawLine(checkpoints[i].transform.position, checkpoints[(i + 1) % checkpoints.Length].transform.position);
			}
		}
	}

}

/*
 * Each frame, moves this highlight toward the parent ButtonManager's focused button at 10 units
 * per second.
 */
using UnityEngine;


namespace InterfaceMovement {
	public class ButtonFocus : MonoBehaviour
	{
		void Update()
		{
			ButtonManager manager = transform.parent.GetComponent<ButtonManager>();
			// A focused button must be set, or the next line throws.
			Button button = manager.focusedButton;
			
			transform.position = Vector3.MoveTowards( transform.position, button.transform.position, Time.deltaTime * 10.0f );
		}
	}
}

/*
 * Each frame, rotates the object in world space from the active device's left stick and tints its
 * material by blending colors picked by the first two action buttons.
 */
using UnityEngine;
using InControl;

namespace BasicExample {
	public class BasicExample : MonoBehaviour
	{
		void Update()
		{
			var inputDevice = InputManager.ActiveDevice;

			transform.Rotate( Vector3.down, 500.0f * Time.deltaTime * inputDevice.LeftStickX, Space.World );
			transform.Rotate( Vector3.right, 500.0f * Time.deltaTime * inputDevice.LeftStickY, Space.World );

			var colorA = inputDevice.Action1.IsPressed ? Color.red : Color.white;
			var colorB = inputDevice.Action2.IsPressed ? Color.green : Color.white;
			// With no button held both colors are white; holding only Action1 blends red and white
			// halfway, giving pink.
			GetComponent<Renderer>().material.color = Color.Lerp( colorA, colorB, 0.5f );
		}
	}
}

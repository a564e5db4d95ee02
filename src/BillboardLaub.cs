/*
 * Turns the object each frame to face the main camera around the vertical axis only. The aim point
 * is the camera's position raised or lowered to the object's own height.
 */
using UnityEngine;

public class BillboardLaub : MonoBehaviour
{
	private Transform mainCamTransform;

	private Transform cachedTransform;

	private void Start()
	{
		mainCamTransform = Camera.main.transform;
		cachedTransform = transform;
	}

	private void Update()
	{
		Vector3 toCamera = mainCamTransform.position - cachedTransform.position;
		toCamera.x = (toCamera.z = 0f);
		cachedTransform.LookAt(mainCamTransform.position - toCamera);
	}
}

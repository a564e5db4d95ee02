/*
 * Spins the object about its vertical axis at three degrees per second of scaled time.
 */
using UnityEngine;

public class Worldmap : MonoBehaviour
{
	private void Update()
	{
		base.transform.Rotate(Vector3.up * 3f * Time.deltaTime);
	}
}

using UnityEngine;

/// <summary>
/// Spins around the local up axis at vitesseRotation degrees per second.
/// </summary>
public class RotationScie : MonoBehaviour {
	
	public float vitesseRotation;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate ( ( Vector3.up ) * Time.deltaTime * vitesseRotation);
	}
}

using UnityEngine;

/// <summary>
/// Holds only a particle reference; it has no behaviour of its own.
/// </summary>
public class ShootController : MonoBehaviour {

	public GameObject particle;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * A spinning ammo pickup. RefillAmmo gives the player's gun six rounds and hides the pickup, and
 * Deactivate schedules Activate to show it again after respawnTime seconds (ten, set in Start).
 * The gun is found through a fixed path of child names under the object named Character.
 */
using UnityEngine;

public class Ammo : MonoBehaviour {

	private GunController gunController;
	private MeshRenderer mesh;
	private float respawnTime;

	// Use this for initialization
	void Start () {
			gunController = GameObject.Find ("Character").transform.FindChild ("PlayerContainer").FindChild ("Player").FindChild ("PlayerCamera").FindChild ("Gun").GetComponent<GunController> ();
			respawnTime = 10f;
	}

	void Awake() {
		mesh = transform.FindChild ("Mesh").GetComponent<MeshRenderer>();
	}

	// Update is called once per frame
	void Update () {
		// Spins 70 degrees per second about the local Y axis, scaled by frame time.
		transform.Rotate (new Vector3 (0, Time.deltaTime * 70, 0));

	}

	public void RefillAmmo(){

		gunController = GameObject.Find ("Character").transform.FindChild ("PlayerContainer").FindChild ("Player").FindChild ("PlayerCamera").FindChild ("Gun").GetComponent<GunController> ();
		gunController.AddAmmo (6);
		Deactivate ();
	} 
	
	public void Deactivate()
	{
		gameObject.SetActive(false);
		mesh.GetComponent<Renderer>().enabled = false;
		Invoke("Activate", respawnTime);
		enabled = false;
	}   
	
	
	public void Activate()
	{
		gameObject.SetActive(true);
		mesh.GetComponent<Renderer>().enabled = true;
		enabled = true;
	}
	
	}

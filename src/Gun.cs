/*
 * A spinning weapon pickup: Pickup enables the weapon through the player's Controls, unlocks the
 * taser achievement and destroys the pickup.
 */
using UnityEngine;

public class Gun : MonoBehaviour {

	private Controls controlScript;

	// Use this for initialization
	void Start () {
	
		// Found through the fixed path Character/PlayerContainer/Player.
		controlScript = GameObject.Find ("Character").transform.FindChild("PlayerContainer").FindChild ("Player").GetComponent<Controls> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate (new Vector3 (0, Time.deltaTime * 70, 0));
	}

	public void Pickup(){

		enabled = false;
		controlScript.ActivateWeapon ();
		Trollpants.CloudOnce.Achievements.taser.Unlock();
		Destroy (gameObject);
	}
}

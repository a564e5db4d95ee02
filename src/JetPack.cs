/*
 * A spinning jetpack pickup: Pickup plays two dialog lines, unlocks the jetpack achievement, turns
 * on the player's jetpack through Controls and destroys the pickup.
 */
using UnityEngine;

public class JetPack : MonoBehaviour {

	private Controls controlScript;
	
	// Use this for initialization
	void Start () {
		
		controlScript = GameObject.Find ("Character").transform.FindChild("PlayerContainer").FindChild ("Player").GetComponent<Controls> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate (new Vector3 (0, Time.deltaTime * 70, 0));
	}

	public void Pickup(){
		
		enabled = false;
		// The two clip names are handed to Controls.PlayDialog with zero delay.
		string[] dialogNames = new string[2];
		dialogNames[0] = "JetPackPickup1";
		dialogNames[1] = "JetPackPickup2";
		Controls.Instance.PlayDialog(dialogNames, 0f, false, false);
		Trollpants.CloudOnce.Achievements.jetpack.Unlock();
		controlScript.ActivateJetPack (true);
		Destroy (gameObject);
	}
}

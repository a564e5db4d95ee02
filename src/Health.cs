/*
 * A spinning health pickup: Heal passes 100 to Controls.HealCharacter and destroys the pickup.
 */
using UnityEngine;

public class Health : MonoBehaviour {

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
	
	public void Heal(){
		// At 100 hp or more nothing happens, and the pickup stays for later.
		if (controlScript.GetHp () < 100) {
				enabled = false;
				controlScript.HealCharacter (100);
				Destroy (gameObject);
		}
	}
}

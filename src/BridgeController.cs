/*
 * Toggles a bridge on each Activate call, stopping the current clip and playing deploy or retract
 * based on deployed, then flipping it.
 */
using UnityEngine;

public class BridgeController : MonoBehaviour 
{
	public bool deployed;
	
	void Start () 
	{
	
	}
	
	public void Activate()
	{
		GetComponent<Animation>().playAutomatically = false;
		if(deployed)
		{
			GetComponent<Animation>().Stop();
			GetComponent<Animation>().Play("BridgeRetract");
			deployed = false;
		}
		else
		{
			GetComponent<Animation>().Stop();
			GetComponent<Animation>().Play("BridgeDeploy");
			deployed = true;
		}
	}
}

/*
 * Spins its object every frame about the checked local axes while active, adding speed degrees per
 * frame.
 */
using UnityEngine;

public class SelectiveRotation : MonoBehaviour 
{
	public bool  	   active = true;
	
	public bool  	   x;
	public bool  	   y;
	public bool  	   z;
	public float 	   speed;
	
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
 		if (this.enabled && (active && (x ||	   y  || z)))
		{	
			// The rate depends on frame rate, e.g. speed 2 at 60 fps turns 120 degrees a second.
			transform.localEulerAngles =  new Vector3(x ? transform.localEulerAngles.x + speed : transform.localEulerAngles.x, 
	                                              y ? transform.localEulerAngles.y + speed : transform.localEulerAngles.y,
	                                              z ? transform.localEulerAngles.z + speed : transform.localEulerAngles.z);
		}	
	}
    
    
}

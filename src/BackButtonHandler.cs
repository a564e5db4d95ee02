/*
 * Logs a fixed debug message while enabled when a press, release or click arrives that matches the
 * chosen trigger mode; the mouse-over and mouse-out modes match nothing here.
 */
using UnityEngine;

public class BackButtonHandler : MonoBehaviour {
	
	public Trigger trigger;
	public enum Trigger {
		OnClick, 
		OnMouseOver, 
		OnMouseOut, 
		OnPress, 
		OnRelease,
	}
	
	void OnPress(bool isPressed)
	{
		if (enabled)
		{
			if((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
			{
				Debug.Log("ds");
			}
		}
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			Debug.Log("ds");
		}
	}
}

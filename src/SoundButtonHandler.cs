/*
 * Exposes a Trigger field to choose among five pointer events; the class's own Start and Update
 * are empty.
 */
using UnityEngine;

public class SoundButtonHandler : MonoBehaviour {

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	public SoundButtonHandler.Trigger trigger;


	void Start () {

	}

	void Update () {

	}
}

/*
 * A spinning pickup. Pickup plays its dialogs, unlocks an achievement, saves a "Yes" flag and
 * destroys the object.
 */
using UnityEngine;

public class Wellies : MonoBehaviour 
{
	public string[] dialogs;
	public float delay;

	void OnEnable()
	{
		// The key is the object's name plus PickedUp, so objects that share a name share one flag
		// and vanish together.
		if (PlayerPrefs.GetString(gameObject.name + "PickedUp") == "Yes") Destroy(gameObject);
	}

    void Pickup()
    {
		Controls.Instance.PlayDialog (dialogs, delay, false, false);

		Trollpants.CloudOnce.Achievements.gift.Unlock (null);

		PlayerPrefs.SetString(gameObject.name + "PickedUp", "Yes");
		Destroy(gameObject);
		
	}

	void Update()
	{
		// Spins at 20, 70 and 20 degrees per second around x, y and z.
		transform.Rotate (new Vector3 (Time.deltaTime*20, Time.deltaTime*70, Time.deltaTime*20));
	}
}

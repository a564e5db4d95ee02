/*
 * A spinning collectible. On pickup it is destroyed, and a PlayerPrefs flag keyed by its first
 * dialog stops it from reappearing on later enables. A shared counter and an achievement advance
 * once per object name, and its dialogs play through Controls.
 */
using UnityEngine;
using Trollpants.CloudOnce;

public class Recording : MonoBehaviour {
	public string[] dialogs;
	public float delay;

	void OnEnable() {
		// dialogs must have at least one entry, since its first key identifies this recording.
		if(PlayerPrefs.HasKey(dialogs[0] + "_PickedUp") && PlayerPrefs.GetInt(dialogs[0] + "_PickedUp") == 1) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the rest of this method still runs.
	/// </summary>
	void Pickup() {
		Destroy(gameObject);
		PlayerPrefs.SetInt(dialogs[0] + "_PickedUp", 1);
		int recordingsPickedUp = 0;
		if(PlayerPrefs.HasKey("RecordingsPickedUp")) {
			recordingsPickedUp = PlayerPrefs.GetInt("RecordingsPickedUp");
		}
		// The per-name flag keeps a recording that was already counted from raising the counter or
		// the achievement again.
		if(!PlayerPrefs.HasKey(name + "AchivementRegsitred") || PlayerPrefs.GetInt(name + "AchivementRegsitred") == 0) {
			recordingsPickedUp++;
		}
		PlayerPrefs.SetInt("RecordingsPickedUp", recordingsPickedUp);
		InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.RecordingCollected, InGameUIManager.NotificationColor.Blue, 0f, 2f);
		if(!PlayerPrefs.HasKey(name + "AchivementRegsitred") || PlayerPrefs.GetInt(name + "AchivementRegsitred") == 0) {
			// The achievement gets the running count scaled by 100/15; for example, a count of 3
			// gives 3 * 100 / 15 = 20.
			Achievements.masterExplorer.Increment(recordingsPickedUp * 100.0 / 15);
			PlayerPrefs.SetInt(name + "AchivementRegsitred", 1);
		}
		Controls.Instance.PlayDialog(dialogs, delay);
	}

	void Update() {
		// Spins at 20, 70 and 20 degrees per second around x, y and z.
		transform.Rotate(new Vector3(Time.deltaTime * 20f, Time.deltaTime * 70f, Time.deltaTime * 20f));
	}
}

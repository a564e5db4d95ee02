/*
 * Runs a scripted generator restart in which a dead battery is taken out and the jetpack's battery
 * is put in its place. Enabling the object starts a timed chain: ShowMinigame plays the show
 * animation forward and queues the dead-battery dialog. Each later step runs when outside code
 * calls one of the public step methods, and those steps mostly schedule the next dialog or reveal
 * with Invoke. GeneratorRestarted plays the same animation in reverse, and KillKeypad then hands
 * over to the onWin objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivateGeneratorMinigame : MonoBehaviour {
	/// <summary>
	/// When the minigame ends, each of these is switched on and sent "Activate", and played if it
	/// has a KineScript. This object is then destroyed if destroyOnWin is set, or only deactivated
	/// if it is not.
	/// </summary>
	public GameObject[] onWin;
	public bool destroyOnWin = true;
	
	public AudioSource sourceToPlayOn;
	public AudioClip wrongSound;
	public AudioClip winSound;
	public AudioClip enterBatterySound;
	public AudioClip jetpackAlertSound;

	public GameObject jetpack;
	public GameObject attachedSwitch;
	public GameObject generator;
	public GameObject generatorMesh;
	public UILabel jetpackObjectiveLabel;
	public UILabel jetpackObjectiveLabel2;

	/// <summary>
	/// Assigned in Awake, so with several instances it points at the one that woke last.
	/// </summary>
	public static ActivateGeneratorMinigame generatorMinigame;
	
	public Transform jetpackContent;
	public Transform generatorContent;

	public UISprite jetpackCoverSprite;
	public JetpackCover jetpackCover;
	public BatteryObject jetpackBattery;
	public GameObject generatorRestartInterface;
	
	public GameObject broken;
	public GameObject jetpackCoverScrew;

	public GameObject clock;
	
    private void Awake() {
		generatorMinigame = this;
		// These panels start at zero scale, so they stay invisible until something scales them
		// back up.
		jetpack.transform.localScale = Vector3.zero;
		generator.transform.localScale = Vector3.zero;
		generatorRestartInterface.transform.localScale = Vector3.zero;
	}
	
	public void Activate() {
		gameObject.SetActive(true);
		Controls.Instance.gunController.HideTaser(true);
	}
	
	void OnEnable() {
		// The clock object is destroyed, and ShowMinigame runs five seconds after each enable.
		Destroy(clock);
		Invoke("ShowMinigame", 5);
		Controls.Instance.SetInMinigame(true);
		if(attachedSwitch != null) {
			attachedSwitch.GetComponent<InterrupteurController>().canBeUsed = false;
			attachedSwitch.SendMessage("RemoveActivationIcon", SendMessageOptions.DontRequireReceiver);
		}
		jetpack.SetActive(false);
		generatorRestartInterface.SetActive(false);
		Controls.Instance.gunController.HideTaser(true);
	}

	/// <summary>
	/// Shows the second objective panel with the broken-jetpack text and an alert sound, then tells
	/// Controls to break the jetpack. BatteryObject calls this on the first press of the jetpack
	/// battery.
	/// </summary>
	public void BreakJetpack() {
		jetpackObjectiveLabel2.transform.parent.gameObject.SetActive(true);
		sourceToPlayOn.clip = jetpackAlertSound;
		sourceToPlayOn.Play();
		jetpackObjectiveLabel2.text = Localization.Get("JetpackBroken");
		// Setting the delay to zero and the duration to 0.25 s overrides the tween's own timing,
		// so the panel appears at once.
		UITweener tween = jetpackObjectiveLabel2.transform.parent.GetComponent<UITweener>();
		tween.delay = 0;
		tween.duration = 0.25f;
		tween.Play(true);
		Controls.Instance.BreakJetPack();
	}
	
	public void GeneratorStarted() {
	}
	
	public void GeneratorRestarted() {
		// Jumping to the clip's end and playing at speed -1 runs the show animation backwards.
		// ShowMinigame resets time and speed to play it forward again.
		GetComponent<Animation>()["ShowKeycodeMinigame"].time = GetComponent<Animation>()["ShowKeycodeMinigame"].length;
		GetComponent<Animation>()["ShowKeycodeMinigame"].speed = -1;
		GetComponent<Animation>().Play("ShowKeycodeMinigame");
		
		if(attachedSwitch != null) {
			attachedSwitch.GetComponent<InterrupteurController>().canBeUsed = false;
			attachedSwitch.SendMessage("RemoveActivationIcon");
		}
		// The 0.8 s wait lets the reverse animation play out before the onWin objects take over.
		Invoke("KillKeypad", 0.8f);
		Controls.Instance.gunController.HideTaser(false);
	}
	
	public void KillKeypad() {
		Controls.Instance.SetInMinigame(false);
		foreach(GameObject element in onWin) {
			if(!element.active) {
				element.SetActive(true);
			}
			element.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
			if(element.GetComponent<KineScript>() != null) {
				element.GetComponent<KineScript>().Play ();
			}
		}
		if(destroyOnWin) {
			Destroy(gameObject);
		}
		else {
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Plays the insert sound and runs the jetpack, generator and mesh tweens in reverse over 0.25
	/// s. It then shows the restart interface and queues the power-up dialog one second later.
	/// </summary>
	public void BatteryReplaced() {
		sourceToPlayOn.clip = enterBatterySound;
		sourceToPlayOn.Play();
		UITweener jetpackTween = jetpack.GetComponent<UITweener>();
		jetpackTween.delay = 0;
		jetpackTween.duration = 0.25f;
		jetpackTween.Play(false);

		UITweener generatorTween = generator.GetComponent<UITweener>();
		generatorTween.delay = 0;
		generatorTween.duration = 0.25f;
		generatorTween.Play(false);

		UITweener generatorMeshTween = generatorMesh.GetComponent<UITweener>();
		generatorMeshTween.delay = 0;
		generatorMeshTween.duration = 0.25f;
		generatorMeshTween.Play(false);

		
		generatorRestartInterface.SetActive(true, 0.3f);
		Invoke("PowerUpDialog", 1);
	}
	
	public void PowerUpDialog() {
		Controls.Instance.PlayDialog(new string[]{ "RestartGenerator1" });
	}
	
	public void ShowMinigame() {
		Controls.Instance.gunController.HideTaser(true);
		GetComponent<Animation>()["ShowKeycodeMinigame"].time = 0;
		GetComponent<Animation>()["ShowKeycodeMinigame"].speed = 1;
		GetComponent<Animation>().Play("ShowKeycodeMinigame");
		Invoke("DeadBatteryDialog", 3);
		generator.SetActive(true);
		generatorMesh.SetActive(true);
	}
	
	public void DeadBatteryDialog() {
		Controls.Instance.PlayDialog(new string[]{ "BatteryDead1" });
		if(!Application.isMobilePlatform) {
			MenuController.ShowCursor(true);
		}
	}
	
	public void CoverRemoved() {
		jetpackBattery.SetDraggable(true);
		Controls.Instance.PlayDialog(new string[] {"ReplaceBattery1"},1f);
	}
	
	/// <summary>
	/// The removal dialog plays at once, the jetpack parts appear at 3 s, and the next dialog plays
	/// at 5 s.
	/// </summary>
	public void BatteryRemoved() {
		Controls.Instance.PlayDialog(new string[]{ "BatteryRemoved1" });
		Invoke("EnableJetpack", 3);
		Invoke("LeftyDialog", 5);
	}
	
	public void LeftyDialog() {
		Controls.Instance.PlayDialog(new string[]{ "LeftyRighty1" });
	}
	
	public void EnableJetpack() {
		jetpack.SetActive(true);
		if(jetpackCoverScrew != null) {
			jetpackCoverScrew.SetActive(true);
		}
		jetpackCover.gameObject.SetActive(true);
		jetpackBattery.gameObject.SetActive(true);
	}
	
	public void ScrewRemoved() {
		StartCoroutine("RemoveCoverStartRoutine");
	}	

	/// <summary>
	/// The steps are paced: a dialog, the objective panel after 1.5 s, then one second later the
	/// cover's collider, so it can be clicked only after the objective shows. The arrows follow
	/// 0.25 s later.
	/// </summary>
	IEnumerator RemoveCoverStartRoutine() {
		Controls.Instance.PlayDialog(new string[]{ "OpenUp1" });
		yield return new WaitForSeconds(1.5f);
		jetpackObjectiveLabel.text = Localization.Get("RemoveCover_Objective");
		UITweener objectiveTween = jetpackObjectiveLabel.transform.parent.GetComponent<UITweener>();
		objectiveTween.delay = 0;
		objectiveTween.duration = 0.25f;
		objectiveTween.Play(true);
		yield return new WaitForSeconds(1);
		jetpackCover.GetComponent<BoxCollider>().enabled = true;
		yield return new WaitForSeconds(0.25f);
		jetpackCover.ShowArrows();
	}
	
	public void KillMinigame() {
		Controls.Instance.SetInMinigame(false);
		foreach(GameObject element in onWin) {
			if(!element.active) {
				element.SetActive(true);
			}
			element.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
			if(element.GetComponent<KineScript>() != null) {
				element.GetComponent<KineScript>().Play ();
			}
		}
		if(destroyOnWin) {
			Destroy(gameObject);
		}
		else {
			gameObject.SetActive(false);
		}
	}
}

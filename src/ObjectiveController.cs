/*
 * Reports an objective through InGameUIManager. Activate passes the objective, the previous
 * objective, or both, depending on which strings are set, and updates the accomplished and
 * currentlyActive flags. It can be delayed by objectiveDelay and can schedule a dialog on
 * Controls. Accomplish reports the objective and hides the object. The component disables itself
 * in Start, so it acts only through these calls.
 */
using UnityEngine;

public class ObjectiveController : MonoBehaviour {

	public string objective;
	public string previousObjective;
	public bool currentlyActive;
	public bool accomplished;
	GUIController guiController;
	public GameObject[] BlocSwitchs;
	bool allBlocSwitchesOn;
	bool alreadyShown;
	public bool dialogToActivate;
	public float dialogTimeStart;
	Controls controlScript;
	public float objectiveDelay;

	void Start() {
		allBlocSwitchesOn = false;
		guiController = GameObject.Find("System").transform.FindChild("GUI").GetComponent<GUIController>();
		controlScript = GameObject.Find("Player").GetComponent<Controls>();
		enabled = false;
		alreadyShown = false;
	}

	void Awake() {
		accomplished = false;
		currentlyActive = false;
	}

	void Update() {
	
	}

	public void Accomplish() {
		if(objective != string.Empty) {
			InGameUIManager.Instance.DisplayObjective(objective, false, previousObjective);
			accomplished = true;
			currentlyActive = false;
		}
		gameObject.SetActive(false);
	}

	public void Activate() {
		// A positive delay reschedules this method by name and zeroes the delay, so the delayed
		// call takes the immediate branch. Example: with objectiveDelay 3, the objective is
		// reported three seconds later, once.
		if(objectiveDelay <= 0) {
			// Both strings set, only previous set, or only objective set each call
			// DisplayObjective differently; when both strings are empty nothing is shown.
			if (previousObjective != string.Empty && objective != string.Empty) {
				InGameUIManager.Instance.DisplayObjective(objective, false, previousObjective);
				accomplished = false;
				currentlyActive = true;
			} else if (previousObjective != string.Empty && objective == string.Empty) {
				InGameUIManager.Instance.DisplayObjective(previousObjective, true, false);
				accomplished = true;
				currentlyActive = false;
			} else if (objective != string.Empty && previousObjective == string.Empty) {
				InGameUIManager.Instance.DisplayObjective(objective, false, false);
				accomplished = false;
				currentlyActive = true;
			}
			if (dialogToActivate) {
				Controls.Instance.Invoke("PlayDialog", dialogTimeStart);
			}
		} else {
			Invoke("Activate", objectiveDelay);
			objectiveDelay = 0;
		}
	}

	public void CheckBlocSwitchs() {
		if(BlocSwitchs.Length > 0) {
			bool allSwitchesOn = true;
			foreach(GameObject blocS in BlocSwitchs) {
				BlocSwitchScript blocSScript = blocS.GetComponent<BlocSwitchScript>();
				if(!blocSScript.activated) {
					allSwitchesOn = false;
					break;
				}
			}
			// alreadyShown makes this fire only once: after the first all-on check, later checks
			// do nothing, even if switches turn off again.
			if(!alreadyShown) {
				if(allSwitchesOn) {
					Activate();
					allBlocSwitchesOn = true;
					alreadyShown = true;
				} else {
					if(allBlocSwitchesOn) {
						allBlocSwitchesOn = false;
					}
				}
			}
		}
	}
}

/*
 * A countdown: Activate schedules objectsToActivate to receive "Activate" after delayTime seconds,
 * shows the seconds left on the Counter/Text label and, at the end, re-enables the reactivate
 * switch. Calling Activate while it runs cancels it instead.
 */
using UnityEngine;

public class TimerScript : MonoBehaviour {

	public float delayTime;

	private float currentTime;

	private bool activated;

	public GameObject[] objectsToActivate;

	private UILabel text;
    public GameObject reactivate;

    // Use this for initialization
	void Start () {
        enabled = false;
        activated = false;
        currentTime = delayTime;
        text = transform.FindChild("Counter").FindChild("Text").GetComponent<UILabel>();
        text.text = "0";
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Activate(){
		if (!activated) {
            currentTime = delayTime;
            activated = true;
			// With delayTime 0 nothing is scheduled, so the label shows 0 and no objects are
			// activated.
			if(delayTime > 0){
            Invoke("ActivateObjectsNow", delayTime);
			}
			text.text = delayTime.ToString();

            if(delayTime > 0){
			    InvokeRepeating("UpdateCounter", 1f, 1f);
            }
		}
		else{
			Deactivate();
		}
	}

	public void Deactivate(){
		activated = false;
		CancelInvoke();
		text.text = "0";
	}

	public void ActivateObjectsNow(){
		activated = false;
		// The repeating tick is cancelled before one final count.
		CancelInvoke();

		UpdateCounter();

        currentTime = delayTime;

		foreach (GameObject o in objectsToActivate){
            if (o != null){
			    o.SendMessage("Activate");
            }
		}

        if (reactivate != null){
			reactivate.GetComponent<InterrupteurController>().SetCanBeUsed(true);
        }
	}

	void UpdateCounter(){
		// Clamped at 0, e.g. with delayTime 3 the ticks show 2 and 1, and the final call shows 0
		// rather than a negative number.
		currentTime = Mathf.Max(currentTime - 1, 0);

		text.text = currentTime.ToString();
	}
}

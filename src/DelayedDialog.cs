/*
 * Plays a dialog once after a delay. StartDelayedDialog stores its arguments and starts
 * PlayDialogNow, which waits and then passes the clip names to InGameUIManager with no further
 * delay. It then destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;

public class DelayedDialog : MonoBehaviour {

	public string[] dialogs;
	public float delay;
	public bool ignoreTimeScale;
	public bool canRepeat;
	public bool interrupt;
	private IEnumerator PlayDialogNow()
    {
        if (!ignoreTimeScale)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            // When ignoreTimeScale is set (the _isReplay argument), the wait counts down by
            // RealTime.deltaTime once per frame instead of using WaitForSeconds.
            float waitTime = delay;
            while (waitTime > 0.0f)
            {
                waitTime -= RealTime.deltaTime;
                yield return null;
            }
        }

        InGameUIManager.Instance.PlayDialog(dialogs,0f,canRepeat,interrupt,false);
		Destroy(this.gameObject);
	}
	
	public void StartDelayedDialog(string[] clipNames, float _delay, bool _canRepeat, bool _isReplay, bool _interrupt)
	{
		dialogs = clipNames;
		delay = _delay;
		ignoreTimeScale = _isReplay;
		canRepeat = _canRepeat;
		interrupt = _interrupt;
		StartCoroutine("PlayDialogNow");
	}
}

/*
 * Drives the in-game HUD: a queue of dialog names played one at a time through a single
 * AudioSource with optional subtitles, timed notifications, objective banners with a checkbox,
 * tutorials, health and fuel bars, and a mobile jump hint. Most public methods start coroutines
 * and keep the IEnumerator in a field so a later call can stop it. Flags such as
 * objectiveDisplayed and fuelBarDisplayed decide whether a new request starts now, is queued or is
 * ignored. Update advances the dialog queue whenever the AudioSource falls silent, trying several
 * clip sources for each name. Replay mode plays recordings instead of level dialog; the level
 * queue can be saved first and restored afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameUIManager : MonoBehaviour {

	/// <summary>
	/// Cached by the Instance getter on first access.
	/// </summary>
	private static InGameUIManager _instance;

    public enum NotificationColor { Blue, Red, Green };
	public enum NotificationType {
		None,
		// Game Messages
		ControllerConnected,
		ControllerDisconnected,
		Checkpoint,
        LowFuel,
		// Weapon Messages
		BlowTorchAcquired,
		HealthFull,
		HealthCollected,
		AmmoFull,
		AmmoCollected,
		NoAmmo,
        RecordingCollected,
        WelliesPickedUp,
        GunPickup,
        JetPackPickup,
        JetpackIsBroken,
        WallpaperSavedToGallery,
        PlayerCleared,
        PlayerDetectedByCamera
	};

	public enum Tutorials { NONE, TAZER, JUMP, HEALTH };

	[HideInInspector]
	public Tutorials m_currentTutorial;
    public GameObject debugElements;
    /// <summary>
    /// Static, so the setting is shared by every instance; Init sets it back to true.
    /// </summary>
    public static bool m_reduceVolumeDuringDialogs = true;
    public TutorialController[] m_tutorials;
	[HideInInspector]
    public NotificationType m_currentNotification;
    public GameObject subtitlesObj;
	public UILabel subtitlesLabel;

	public UIPanel notificationPanel;
	public UISprite notificationBackground;
	public UILabel notificationLabel;

    public UIPanel jumpHelpPanel;
    private bool jumpHelpDisplayed = false;
    private bool jumpHelpAuthorized = false;
    private IEnumerator m_ShowJumpHelpRoutine;


	public float objectiveTransitionTime = 0.15f, objectiveAccomplishDelay = 0.2f;

	public GameObject objectiveObject;
	public UIPanel objectivePanel;
	public UILabel objectiveLabel;
	public UIToggle objectiveCheckbox;

    public GameObject m_pauseButton;

    private IEnumerator m_currentStopReplayModeRoutine;

	public Color currentObjectiveColor, accomplishedObjectiveColor;
	public float newObjectiveDuration, accomplishedObjectiveDuration;
    private IEnumerator nextObjectiveRoutine;

    private IEnumerator m_currentNotificationRoutine;

    /// <summary>
    /// -1 means no dialog is saved for resuming. SaveInGameDialogsList sets it to the playback
    /// time, and ResumePreviousDialog and RestoreInGameDialogsList set it back to -1.
    /// </summary>
    private float m_ResumeDialogTime = -1;
    private AudioClip m_dialogClipToResume;

    private IEnumerator m_currentShowFuelBarRoutine;
    private IEnumerator m_currentHideFuelBarRoutine;
    

    /// <summary>
    /// Clips fetched from the replay holder for the current replay queue, searched by name as a
    /// fallback in Update.
    /// </summary>
    public List<AudioClip> m_currentDialogsToPlay;

	public UISlider healthSlider;
	public GameObject healthObject;
	public UISlider fuelSlider;
	public GameObject fuelObject;
	public bool lastInGameDialogWasPlaying = false;
	public Object delayDialogPrefab;

    private string currentObjectiveKey = "";
	private bool objectiveDisplayed = false;
	private bool healthBarDisplayed = false;
	private bool fuelBarDisplayed = false;
	/// <summary>
	/// Names waiting to be played; Update plays and removes index 0 each time the AudioSource
	/// stops.
	/// </summary>
	public List<string> dialogsQueue;
	/// <summary>
	/// Holds the level queue while recordings replay. It is null when nothing is saved, and
	/// SaveInGameDialogsList only saves while it is null.
	/// </summary>
	public List<string> dialogsQueueBeforeReplayRecordings;
	/// <summary>
	/// Static record of names queued without canRepeat, so later PlayDialog calls skip them; it
	/// survives Init.
	/// </summary>
	public static List<string> dialogsPlayed;
	public AudioSource dialogController;
	private bool hadSubtitleBeforePause = false;

	/// <summary>
	/// Bottom anchor offset captured in Init so RestoreSubtitles can undo InverseSubtitles.
	/// </summary>
	private int originalBottomSubtitleAnchor = 0;
	private IEnumerator showSubtitleRoutine;

    public bool m_replayMode = false;
    private static object _lock = new System.Object();

    public GameObject GetPauseButton()
    {
        return m_pauseButton;
    }

    public void UpdateRoot()
    {
    }

    /// <summary>
    /// Resets every HUD element to hidden and shrunk to 0.01 scale so the show routines can tween
    /// up from there, then loads saved settings. Init creates the queue that Update reads.
    /// </summary>
    public void Init()
    {
        dialogsQueue = new List<string>();
        // The played-dialog record outlives re-initialisation. It is recreated only when null or
        // when its capacity is zero, which includes a list that was never added to.
        if (dialogsPlayed == null || dialogsPlayed.Capacity <= 0)
            dialogsPlayed = new List<string>();

        dialogsQueueBeforeReplayRecordings = null;
        m_pauseButton.SetActive(false);

        currentObjectiveKey = "";
        nextObjectiveRoutine = null;

		// Shrunk on x only, so ShowSubtitleRoutine grows it sideways from a sliver.
		subtitlesObj.transform.localScale = new Vector3(0.01f, 1, 1);
		subtitlesObj.SetActive(false);
		subtitlesLabel.gameObject.SetActive(false);

        objectiveObject.transform.localScale = Vector3.one * 0.01f;
		objectiveObject.SetActive(false);
		objectiveDisplayed = false;

		healthBarDisplayed = false;
		fuelBarDisplayed = false;

		fuelObject.SetActive(false);
		healthObject.SetActive(false);
		healthObject.transform.localScale = Vector3.one * 0.01f;
		fuelObject.transform.localScale = Vector3.one * 0.01f;

        notificationPanel.alpha = 0f;
        notificationPanel.gameObject.SetActive(false);
        m_currentNotification = NotificationType.None;

        jumpHelpPanel.gameObject.SetActive(false);

        m_reduceVolumeDuringDialogs = true;

        fuelBarDisplayed = false;

		for (int i = 0; i < m_tutorials.Length; i++) {
			m_tutorials[i].GetComponent<UIPanel> ().alpha = 0;
			m_tutorials[i].gameObject.SetActive (false);
		}

		originalBottomSubtitleAnchor = subtitlesObj.GetComponent<UIWidget> ().bottomAnchor.absolute;

        // On first run the key is written as false, so the hint stays off until
        // JumpHelpAuthorized(true) is called.
        if (PlayerPrefs.HasKey("JumpHelpAuthorized"))
        {
            jumpHelpAuthorized = PlayerPrefsExtensions.GetBool("JumpHelpAuthorized");
        }
        else
        {
            jumpHelpAuthorized = false;
            PlayerPrefsExtensions.SetBool("JumpHelpAuthorized", false);
        }

        if (PlayerPrefs.HasKey("Dialogs_Volume"))
        {
            dialogController.volume = PlayerPrefs.GetFloat("Dialogs_Volume");
        }

        UpdateScreenshotMode();

        debugElements.SetActive(false);

        if (MenuController.DebugMode)
            debugElements.SetActive(true);
    }

    public void UpdateScreenshotMode()
    {
        // Hides the whole HUD in screenshot mode by disabling the child camera named Camera.
        transform.FindChild("Camera").GetComponent<Camera>().enabled = !(MenuController.ScreenshotMode);
    }

    public void SetScreenShotMode(bool state)
    {
        transform.FindChild("Camera").GetComponent<Camera>().enabled = !(state);
    }

	/// <summary>
	/// A request for the type already on screen is dropped, so repeated pickups do not restart the
	/// animation. Any other type stops the running routine and replaces it.
	/// </summary>
	public void ShowNotification(NotificationType _type, NotificationColor _color, float delay = 0f, float duration = 2f) {
		if (m_currentNotification == NotificationType.None || m_currentNotification != _type) {
            if (m_currentNotificationRoutine != null)
            {
                StopCoroutine(m_currentNotificationRoutine);
                m_currentNotificationRoutine = null;
            }

            m_currentNotificationRoutine = DisplayNotificationRoutine(_type, _color, delay, duration);
            StartCoroutine(m_currentNotificationRoutine);
		}
	}

	IEnumerator DisplayNotificationRoutine(NotificationType _type, NotificationColor _color, float delay, float duration) {
        Debug.Log("Show Notification Routine");

        // Covers a routine stopped mid-way by ShowNotification; its panel would otherwise stay
        // visible during the new delay.
        if (m_currentNotification != NotificationType.None)
        {
            notificationPanel.gameObject.SetActive(false);
            m_currentNotification = NotificationType.None;
        }

		yield return new WaitForSeconds(delay);

		// Text comes from a localization key built from the enum name, e.g. Notification_AmmoFull.
		string textToShow = Localization.Get("Notification_" + _type.ToString());
		// Blue is the default. The bracketed hex is a label color tag, closed by [-] when the text
		// is set.
		string textColorPrefix = "[AAFFFF]";

        m_currentNotification = _type;
        notificationPanel.gameObject.SetActive(true);

		Color32 colorToSet = new Color32(88, 227, 255, 255);
        if (_color == NotificationColor.Red)
        {
			colorToSet = new Color32(255, 80, 80, 255);
			textColorPrefix = "[FFEEEE]";
		}
		else if (_color == NotificationColor.Green)
        {
			colorToSet = new Color32(118, 255, 142, 255);
			textColorPrefix = "[DDFFDD]";
		}
        notificationBackground.color = colorToSet;

        if (_type == NotificationType.RecordingCollected)
        {
            // e.g. a stored count of 3 puts "3/15 " before the localized text.
            textToShow = PlayerPrefs.GetInt("RecordingsPickedUp").ToString() + "/15 " + textToShow;
        }

		notificationLabel.text = textColorPrefix + textToShow + "[-]";
        ((TypewriterEffect)notificationLabel.GetComponent(typeof(TypewriterEffect))).ResetToBeginning();

        // Alpha starts at 0 so the 0.2 s fade always begins from invisible. The panel is then held
        // 0.5 s plus duration before fading out, so the default duration of 2 keeps it up about
        // 2.7 s after the delay.
        notificationPanel.alpha = 0f;
		TweenAlpha.Begin(notificationPanel.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds(0.5f + duration);

		TweenAlpha.Begin(notificationPanel.gameObject, 0.2f, 0f);
		yield return new WaitForSeconds(0.2f);
		notificationPanel.gameObject.SetActive(false);

		// Clearing the type lets the same notification be shown again.
		m_currentNotification = NotificationType.None;
	}

    /// <summary>
    /// While a banner is on screen, at most one follow-up can be pending, because each queuing call
    /// overwrites nextObjectiveRoutine. Ticking the objective already shown happens in place
    /// without queuing. accomplishPrevious only takes effect when nothing is displayed; queued
    /// routines always get false.
    /// </summary>
    public void DisplayObjective(string key, bool accomplished, bool accomplishPrevious)
    {
		if (!objectiveDisplayed) {
            IEnumerator tempRoutine = DisplayObjectiveRoutine(key, accomplished, accomplishPrevious);
            StartCoroutine(tempRoutine);
        }
		else {
            if (!string.IsNullOrEmpty(key) && currentObjectiveKey == key && accomplished) {
                objectiveCheckbox.value = true;
                objectiveLabel.color = accomplishedObjectiveColor;
            }

			if (!string.IsNullOrEmpty (key) && currentObjectiveKey != key && accomplished) {
                nextObjectiveRoutine = DisplayObjectiveRoutine(key, true, false);
            }

			if (!string.IsNullOrEmpty (key) && !accomplished) {
                nextObjectiveRoutine = DisplayObjectiveRoutine(key, false, false);
            }
        }
    }

	/// <summary>
	/// Like the other overload, but keyToAccomplish names an objective to tick. That is either the
	/// one on screen or, when nothing is displayed, one the routine re-shows first.
	/// </summary>
	public void DisplayObjective(string key, bool accomplished, string keyToAccomplish)
	{
		if (!objectiveDisplayed) {
			IEnumerator tempRoutine = DisplayObjectiveRoutine(key, accomplished, false, keyToAccomplish);
			StartCoroutine(tempRoutine);
		}
		else {
			// && binds tighter than ||, so either an accomplished matching key or a matching
			// keyToAccomplish ticks the banner.
			if (!string.IsNullOrEmpty(key) && currentObjectiveKey == key && accomplished || 
				!string.IsNullOrEmpty(keyToAccomplish) && currentObjectiveKey == keyToAccomplish) {
				objectiveCheckbox.value = true;
				objectiveLabel.color = accomplishedObjectiveColor;
			}

			if (!string.IsNullOrEmpty (key) && currentObjectiveKey != key && accomplished) {
				nextObjectiveRoutine = DisplayObjectiveRoutine(key, true, false);
			}

			if (!string.IsNullOrEmpty (key) && !accomplished) {
				nextObjectiveRoutine = DisplayObjectiveRoutine(key, false, false);
			}
		}
	}

	/// <summary>
	/// Runs in up to two phases: it first re-shows and ticks the previous objective, then shows
	/// key. When key is empty only the first phase runs.
	/// </summary>
	IEnumerator DisplayObjectiveRoutine(string key, bool accomplished, bool accomplishPrevious, string keyToAccomplish = "")
    {
		// keyToAccomplish is compared with the empty string, so the default value skips this
		// phase.
		if ((accomplishPrevious && !string.IsNullOrEmpty (currentObjectiveKey)) || keyToAccomplish != string.Empty)
        {
            objectiveDisplayed = true;

			objectiveObject.SetActive(true);
            TweenScale.Begin(objectiveObject, objectiveTransitionTime, Vector3.one);
			objectiveLabel.text = Localization.Get (keyToAccomplish != string.Empty? keyToAccomplish : currentObjectiveKey);
            ((TypewriterEffect)objectiveLabel.GetComponent(typeof(TypewriterEffect))).ResetToBeginning();
			objectiveLabel.color = currentObjectiveColor;
			// With the defaults 0.15 and 0.2, the tick appears 0.35 s after the banner starts
			// growing.
			yield return new WaitForSeconds(objectiveTransitionTime + objectiveAccomplishDelay);

			objectiveCheckbox.value = true;
			objectiveLabel.color = accomplishedObjectiveColor;
			yield return new WaitForSeconds(accomplishedObjectiveDuration - objectiveAccomplishDelay);

            TweenScale.Begin(objectiveObject, objectiveTransitionTime, Vector3.one * 0.01f);
            yield return new WaitForSeconds(objectiveTransitionTime);
			objectiveObject.SetActive(false);
            objectiveDisplayed = false;
        }

		if (!string.IsNullOrEmpty (key)) {

			objectiveDisplayed = true;

			currentObjectiveKey = key;

			objectiveObject.SetActive(true);
			objectiveCheckbox.value = false;

			TweenScale.Begin(objectiveObject, objectiveTransitionTime, Vector3.one);
			objectiveLabel.text = Localization.Get (currentObjectiveKey);
			((TypewriterEffect)objectiveLabel.GetComponent(typeof(TypewriterEffect))).ResetToBeginning();

			objectiveLabel.color = currentObjectiveColor;
			yield return new WaitForSeconds(objectiveTransitionTime);

			if (accomplished) {
				// The tick waits objectiveAccomplishDelay and the hold subtracts it again. An
				// accomplished banner therefore stays up objectiveTransitionTime plus
				// accomplishedObjectiveDuration before shrinking, and a new one stays up
				// objectiveTransitionTime plus newObjectiveDuration.
				yield return new WaitForSeconds(objectiveAccomplishDelay);

				objectiveCheckbox.value = true;
				objectiveLabel.color = accomplishedObjectiveColor;
				yield return new WaitForSeconds(accomplishedObjectiveDuration - objectiveAccomplishDelay);
			}
			else {
				yield return new WaitForSeconds(newObjectiveDuration);
			}

			TweenScale.Begin(objectiveObject, objectiveTransitionTime, Vector3.one * 0.01f);
			yield return new WaitForSeconds(objectiveTransitionTime);
			objectiveObject.SetActive(false);
			objectiveDisplayed = false;
		}

		// The pending routine is started only after objectiveDisplayed is cleared, so its own
		// checks see an empty slot, also after a routine that only ticked the previous objective.
		if (nextObjectiveRoutine != null) {
			StartCoroutine(nextObjectiveRoutine);
			nextObjectiveRoutine = null;
		}
    }

    public string GetCurrentObjective()
    {
        return currentObjectiveKey;
    }

    /// <summary>
    /// Every tutorial of the matching type is shown, and m_currentTutorial becomes _type only if
    /// one matched.
    /// </summary>
    public void ShowTutorial(Tutorials _type) {
		for (int i = 0; i < m_tutorials.Length; i++) {
			if (m_tutorials[i].m_type == _type) {
				m_tutorials[i].Show();
				m_currentTutorial = _type;
			}
		}
	}

	/// <summary>
	/// Hides every tutorial of this type; the current tutorial is cleared only if one matched.
	/// </summary>
	public void HideTutorial(Tutorials _type) {
		for (int i = 0; i < m_tutorials.Length; i++) {
			if (m_tutorials[i].m_type == _type) {
				m_tutorials[i].Hide();
				m_currentTutorial = Tutorials.NONE;
			}
		}
	}

    /// <summary>
    /// Linear search by clip name; returns the first match or null.
    /// </summary>
    public AudioClip GetClipFromLocalList(string nameToGet)
    {
        for (int i = 0; i < m_currentDialogsToPlay.Count; i++)
        {
            if (nameToGet == m_currentDialogsToPlay[i].name)
            {
                return m_currentDialogsToPlay[i];
            }
        }
        return null;
    }

    void Update() {
		if (healthBarDisplayed && healthObject.activeInHierarchy)
        {
			healthSlider.value = Controls.Instance.hpToShow;
		}

		if (fuelBarDisplayed && fuelObject.activeInHierarchy)
		{
			// Shown as a 0 to 1 fraction, e.g. 30 of 60 fuel gives 0.5.
			fuelSlider.value = Controls.Instance.GetJetPackFuel () / Controls.Instance.GetMaxJetPackFuel ();
		}

		//DIALOG CONTROLLER
		if (dialogsQueue.Count > 0) {
			// The next name is taken only when nothing is playing, so queued dialogs play back to
			// back. A paused AudioSource also reports not playing, which is why PauseDialog
			// disables this component and so stops Update.
			if (!dialogController.isPlaying) {
                // Clip sources are tried in order: the scene dialog holder (or the replay holder
                // when none exists), the replay holder, the local replay copy, then the menu's
                // common list. The first non-null clip is used.
                dialogController.clip = null;
                if (DialogHolder.Instance == null)
                {
                    if (ReplayDialogHolder.Instance != null)
                        dialogController.clip = ReplayDialogHolder.Instance.GetClip(dialogsQueue[0]);
                }
				else
                    dialogController.clip = DialogHolder.Instance.GetClip(dialogsQueue[0]);

                if (dialogController.clip == null && ReplayDialogHolder.Instance != null)
                {
                    dialogController.clip = ReplayDialogHolder.Instance.GetClip(dialogsQueue[0]);
                }

                if (dialogController.clip == null)
                {
                    dialogController.clip = GetClipFromLocalList(dialogsQueue[0]);
                }

                if (dialogController.clip == null && MenuController.GetInstance() != null)
                {
                    dialogController.clip = MenuController.GetInstance().GetClipFromCommonList(dialogsQueue[0]);
                }

                if (dialogController.clip != null)
                {
                    dialogController.Play();
                    StartCoroutine("ReinitializeDialogControllerRoutine");
                    if (Controls.Instance != null)
                    {
                        if (m_reduceVolumeDuringDialogs)
                        {
                            // Pending restores from an earlier clip are cancelled so they cannot
                            // raise the volume while this clip plays.
                            Controls.Instance.CancelInvoke("RestoreMusicVolume");
                            Controls.Instance.CancelInvoke("RestoreSFXVolume");
                            Controls.Instance.ReduceMusicVolume(0.2f, 0f);
                            Controls.Instance.ReduceSFXVolume(0.2f, 0f);
                        }

                        // Only the last queued clip schedules the restore, so volume stays low
                        // across a chain of dialogs.
                        if (dialogsQueue.Count == 1)
                        {
                            Controls.Instance.Invoke("RestoreMusicVolume", dialogController.clip.length);
                            Controls.Instance.Invoke("RestoreSFXVolume", dialogController.clip.length);
                        }
                    }
                    if (dialogsQueue.Count == 1)
                    {

                        // In replay mode the last clip also schedules the end of replay mode for
                        // when it finishes.
                        if (m_replayMode)
                        {
                            StopReplayMode(dialogController.clip.length);
                        }
                    }


                    // Parsed as (controller exists and subtitles on) or no controller, so
                    // subtitles are shown by default when there is no options controller. Replays
                    // never show them.
                    if (OptionsController.Instance != null && OptionsController.Instance.SubtitlesAreEnabled() || OptionsController.Instance == null)
                    {
                        if (!m_replayMode)
                        {
                            if (dialogController.clip != null)
                                ShowSubtitle(dialogsQueue[0], dialogController.clip.length);
                            else
                                Debug.LogWarning("Clip not found for dialog: " + dialogsQueue[0]);
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("Clip was NULL, not playing");
                }
				// The head is removed whether or not a clip was found, so a missing clip cannot
				// block the queue.
				dialogsQueue.RemoveAt (0);
			}
		}

	}


    /// <summary>
    /// Ends replay at once, hides the subtitle and empties the queue.
    /// </summary>
    public void InterruptRecording()
    {
        Debug.Log("Interrupt");
        StopReplayMode();
        RemoveSubtitle();
        dialogsQueue = new List<string>();
    }

	/// <summary>
	/// Only waits out the clip. It is started and stopped by name, so PlayDialog's interrupt can
	/// cancel it. In replay mode it counts unscaled time, so it keeps counting while timeScale is
	/// 0.
	/// </summary>
	IEnumerator ReinitializeDialogControllerRoutine() {
        if (m_replayMode)
        {
            float waited = dialogController.clip.length;
            while (waited > 0)
            {
                waited -= Time.unscaledDeltaTime;
                yield return null;
            }
        }
        else
        {
            yield return new WaitForSeconds(dialogController.clip.length);
        }
	}

    public void CancelStopReplayMode()
    {
        if (m_currentStopReplayModeRoutine != null)
        {
            StopCoroutine(m_currentStopReplayModeRoutine);
        }
        m_currentStopReplayModeRoutine = null;
    }

    /// <summary>
    /// Only one stop can be pending; a new call replaces the old one, so the latest delay wins.
    /// </summary>
    public void StopReplayMode(float delay = 0)
    {
        if (m_currentStopReplayModeRoutine != null)
        {
            StopCoroutine(m_currentStopReplayModeRoutine);
        }
        m_currentStopReplayModeRoutine = StopReplayModeRoutine(delay);
        StartCoroutine(m_currentStopReplayModeRoutine);
    }

	/// <summary>
	/// With delay 0 the loop is skipped and the body runs inside StartCoroutine, so replay ends
	/// before StopReplayMode returns. Counting unscaled time lets the stop fire while the game is
	/// paused. The mode is checked after the wait, so a replay that has already ended is left
	/// alone.
	/// </summary>
	public IEnumerator StopReplayModeRoutine(float delay) {

        float waited = delay;
        while (waited > 0)
        {
            waited -= Time.unscaledDeltaTime;
            yield return null;
        }

        if (m_replayMode)
        {
            Debug.Log("STOP REPLAY MODE!");

            RemoveIconFromCurrent();
            StopPlayingCurrentDialog();

            m_replayMode = false;
        }
        m_currentStopReplayModeRoutine = null;
	}

    public void RemoveIconFromCurrent()
    {
        RecordingsPageController.Instance.StopCurrentRecordings();
    }

    /// <summary>
    /// Puts back the queue saved by SaveInGameDialogsList. The saved state is always cleared, so
    /// the next replay can save again.
    /// </summary>
    public void RestoreInGameDialogsList()
    {
        if (dialogsQueueBeforeReplayRecordings != null && dialogsQueueBeforeReplayRecordings.Count > 0)
        {
            dialogsQueue = dialogsQueueBeforeReplayRecordings;
            Debug.Log("Restoring dialog list");
        }
        else
        {
            Debug.Log("List to restume was null!");
        }
        dialogsQueueBeforeReplayRecordings = null;
        m_dialogClipToResume = null;
        m_ResumeDialogTime = -1;
    }

    /// <summary>
    /// Only the clip name goes back to the front of the queue; the saved playback time is
    /// discarded.
    /// </summary>
    public void ResumePreviousDialog()
    {
        if (m_ResumeDialogTime != -1 && m_dialogClipToResume != null)
        {
            dialogsQueue.Insert(0, m_dialogClipToResume.name);
            m_ResumeDialogTime = -1;
            m_dialogClipToResume = null;
        }
    }

    public void StopPlayingCurrentDialog()
    {
        if (dialogController != null)
        {
            dialogController.Stop();
            dialogController.clip = null;
        }
    }

	/// <summary>
	/// Keys with no localized text are skipped, and a new subtitle replaces any that is still
	/// running.
	/// </summary>
	public void ShowSubtitle (string key, float duration) {
		if (!string.IsNullOrEmpty(Localization.Get(key))) {
            if (showSubtitleRoutine != null)
            {
                StopCoroutine(showSubtitleRoutine);
            }
			showSubtitleRoutine = ShowSubtitleRoutine (key, duration);
			StartCoroutine (showSubtitleRoutine);
		}
	}

    /// <summary>
    /// A duration of 0 keeps the subtitle up until RemoveSubtitle runs or another subtitle replaces
    /// it. Unlike the other overload, this one does not check for empty text.
    /// </summary>
    public void ShowSubtitle(string key)
    {
        if (showSubtitleRoutine != null)
        {
            StopCoroutine(showSubtitleRoutine);
        }
		showSubtitleRoutine = ShowSubtitleRoutine(key, 0);
		StartCoroutine (showSubtitleRoutine);
    }

    public void RemoveSubtitle()
    {
        subtitlesLabel.gameObject.SetActive(false);
		subtitlesObj.SetActive(false);
    }

    /// <summary>
    /// The box grows sideways for 0.25 s with an empty label, then the text appears. It is removed
    /// duration minus 0.3 s later; e.g. a 4 s clip hides it 3.95 s after the start.
    /// </summary>
    IEnumerator ShowSubtitleRoutine(string key, float duration) {

        subtitlesLabel.text = "";
        subtitlesObj.SetActive(true);
		subtitlesObj.transform.localScale = new Vector3(0.01f, 1, 1);
		TweenScale.Begin (subtitlesObj, 0.25f, Vector3.one);
		yield return new WaitForSeconds(0.25f);
        
        subtitlesLabel.text = Localization.Get(key);
        subtitlesLabel.gameObject.SetActive(true);
        yield return new WaitForSeconds(duration - 0.3f);
		if (duration > 0) {
			RemoveSubtitle ();
		}
    }

	/// <summary>
	/// Mobile only: turns the subtitle box upside down and moves it to the top. RestoreSubtitles
	/// undoes each change, using the anchor saved in Init.
	/// </summary>
	public void InverseSubtitles() {
		if (Application.isMobilePlatform) {
			subtitlesObj.transform.localEulerAngles = new Vector3 (0, 0, 180);
			subtitlesObj.transform.localPosition = new Vector3 (0, 360, 0);
			subtitlesObj.GetComponent<UIWidget> ().bottomAnchor.absolute = 2105;
		}
    }

	public void RestoreSubtitles() {
		if (Application.isMobilePlatform) {
			subtitlesObj.transform.localEulerAngles = new Vector3 (0, 0, 0);
			subtitlesObj.transform.localPosition = new Vector3 (0, -360, 0);
			subtitlesObj.GetComponent<UIWidget> ().bottomAnchor.absolute = originalBottomSubtitleAnchor;
		}
    }

	/// <summary>
	/// Names already in dialogsPlayed are skipped unless canRepeat is set. Names are recorded when
	/// queued, not when played, so a name repeated within one call is queued once; e.g. ["a","a"]
	/// without canRepeat adds one "a".
	/// </summary>
	public void PlayDialog(string[] clipNames, float delay = 0f, bool canRepeat = false, bool interrupt = false, bool isReplay = false) {
		if (delay <= 0.0f) {
            if (dialogsQueue == null)
            {
                dialogsQueue = new List<string>();
            }

			// An interrupt stops the current clip, drops everything queued and hides the subtitle
			// before the new names are added.
			if (interrupt) {
                StopCoroutine("ReinitializeDialogControllerRoutine");
                StopPlayingCurrentDialog();

                dialogsQueue = new List<string>();

				if (showSubtitleRoutine != null) {
					StopCoroutine (showSubtitleRoutine);
				}
			subtitlesLabel.gameObject.SetActive (false);
				subtitlesObj.SetActive (false);
			}

			// Every immediate call sets the mode, so a normal call clears replay mode.
			m_replayMode = isReplay;

			// A replay starts from an empty queue. Because this is a new list object, any list
			// saved by SaveInGameDialogsList is left untouched.
			if (m_replayMode) {
				dialogsQueue = new List<string>();
			}
			
			if (clipNames != null && clipNames.Length > 0) {
				for (int i = 0; i < clipNames.Length; i++) {
					string clipToAdd = clipNames[i];
					bool okToAdd = true;
					if (!canRepeat) {
						if (dialogsPlayed != null) {
							if (dialogsPlayed.Count > 0) {
								for (int j = 0; j < dialogsPlayed.Count; j++) {
									string playedDialog = dialogsPlayed[j];
									if (playedDialog == clipToAdd) {
										okToAdd = false;
										break;
									}
								}
							}
						}
					}

					if (okToAdd)
                    {
						dialogsQueue.Add(clipToAdd);
						if (!canRepeat) {
							dialogsPlayed.Add(clipToAdd);
						}
					}
				}
			}
            if (m_replayMode)
            {
                // Resolves the replay clips now so Update can find them locally.
                CopyClipsFromQueueToLocal();
            }
        }
        else {
            // A positive delay hands everything to a DelayedDialog on a new object named after the
            // first clip.
            GameObject tempObject = new GameObject();
            tempObject.name = "Delayed_" + clipNames[0];
            DelayedDialog delayedDialog = tempObject.AddMissingComponent<DelayedDialog>();
            delayedDialog.StartDelayedDialog(clipNames, delay, canRepeat, isReplay, interrupt);
		}
	}

	/// <summary>
	/// Saves the queue only once per replay; later calls are ignored until RestoreInGameDialogsList
	/// clears it. The list itself is kept, not copied.
	/// </summary>
	public void SaveInGameDialogsList() {
		if (!m_replayMode && dialogController.clip != null && lastInGameDialogWasPlaying && dialogsQueueBeforeReplayRecordings == null) {
            m_dialogClipToResume = dialogController.clip;
            m_ResumeDialogTime = dialogController.time;

            dialogsQueueBeforeReplayRecordings = dialogsQueue;
            // The clip being heard goes back to the front so it plays again after the replay; e.g.
            // queue [b, c] while a plays becomes [a, b, c].
            if (!dialogsQueueBeforeReplayRecordings.Contains(dialogController.clip.name))
            {
                dialogsQueueBeforeReplayRecordings.Insert(0, dialogController.clip.name);
            }
        }
	}

    /// <summary>
    /// Keeps one clip per queued name, in queue order, for the local fallback in Update.
    /// </summary>
    public void CopyClipsFromQueueToLocal()
    {
        m_currentDialogsToPlay = new List<AudioClip>();
        for (int i = 0; i < dialogsQueue.Count; i++)
        {
            m_currentDialogsToPlay.Add(ReplayDialogHolder.Instance.GetClip(dialogsQueue[i]));
        }
    }

	/// <summary>
	/// Pausing hides the subtitle and remembers that it was visible, so unpausing can bring it
	/// back.
	/// </summary>
	public void PauseDialog(bool state) {
		if (state) {
			if (subtitlesObj.activeInHierarchy) {
				hadSubtitleBeforePause = true;
				subtitlesObj.gameObject.SetActive (false);
			}
			dialogController.Pause ();
			enabled = false;
		}
        else {
			dialogController.UnPause ();
			enabled = true;
			// The flag is cleared here, so only the subtitle hidden by this pause comes back.
			if (hadSubtitleBeforePause)
				subtitlesObj.gameObject.SetActive (true);
			hadSubtitleBeforePause = false;
		}
	}

	/// <summary>
	/// Started by name so each routine can stop the other. The flag is set as the show starts and
	/// cleared only when the hide ends, so a show request during the shrink is ignored.
	/// </summary>
	public void ShowHealthBar(bool showHealthBar) {
		if (showHealthBar) {
			if (!healthBarDisplayed) {
				StopCoroutine ("HideHealthBarRoutine");
				StartCoroutine ("ShowHealthBarRoutine");
			}
		}
		else {
			if (healthBarDisplayed)  {
				StopCoroutine ("ShowHealthBarRoutine");
				StartCoroutine ("HideHealthBarRoutine");
			}
		}
	}

	/// <summary>
	/// Two-step pop: the bar grows to a thin line, then to full height, 0.1 s each.
	/// </summary>
	IEnumerator ShowHealthBarRoutine() {
		healthBarDisplayed = true;
		healthObject.gameObject.SetActive (true);
		healthObject.transform.localScale = Vector3.one * 0.01f;

		TweenScale.Begin (healthObject, 0.1f, new Vector3 (1, 0.1f, 1));
		yield return new WaitForSeconds (0.1f);
		TweenScale.Begin (healthObject, 0.1f, Vector3.one);
		yield return new WaitForSeconds (0.1f);
	}

	IEnumerator HideHealthBarRoutine() {
		TweenScale.Begin (healthObject, 0.1f, new Vector3 (1, 0.1f, 1));
		yield return new WaitForSeconds (0.1f);
		TweenScale.Begin (healthObject, 0.1f, Vector3.one * 0.01f);
		yield return new WaitForSeconds (0.1f);
		healthObject.transform.localScale = Vector3.one * 0.01f;
		healthObject.gameObject.SetActive (false);
		healthBarDisplayed = false;
	}

    /// <summary>
    /// Both routines are stopped before either starts, so the last call decides the bar's state
    /// once its delay has passed.
    /// </summary>
    public void ShowFuelBar(bool showFuelBar, float delay = 0)
    {
		if (showFuelBar) {
            if (m_currentShowFuelBarRoutine != null)
            {
                StopCoroutine(m_currentShowFuelBarRoutine);
            }
            if (m_currentHideFuelBarRoutine != null)
            {
                StopCoroutine(m_currentHideFuelBarRoutine);
            }
            m_currentShowFuelBarRoutine = ShowFuelBarRoutine(delay);
            StartCoroutine(m_currentShowFuelBarRoutine);
		}
        else {
            if (m_currentShowFuelBarRoutine != null)
            {
                StopCoroutine(m_currentShowFuelBarRoutine);
            }
            if (m_currentHideFuelBarRoutine != null)
            {
                StopCoroutine(m_currentHideFuelBarRoutine);
            }
            m_currentHideFuelBarRoutine = HideFuelBarRoutine(delay);
            StartCoroutine(m_currentHideFuelBarRoutine);
		}
	}

	IEnumerator ShowFuelBarRoutine(float delay = 0) {
        yield return new WaitForSeconds(delay);
		fuelObject.gameObject.SetActive (true);
		
		if (!fuelBarDisplayed) {
			fuelBarDisplayed = true;
			fuelObject.transform.localScale = Vector3.one * 0.01f;

			TweenScale.Begin (fuelObject, 0.1f, new Vector3 (1, 0.1f, 1));
			yield return new WaitForSeconds (0.1f);
			TweenScale.Begin (fuelObject, 0.1f, Vector3.one);
			yield return new WaitForSeconds (0.1f);
		}
	}

	/// <summary>
	/// The flag is cleared before the shrink, so a show call during it starts the grow again from
	/// 0.01.
	/// </summary>
	IEnumerator HideFuelBarRoutine(float delay = 0) {
        yield return new WaitForSeconds(delay);
		if (fuelBarDisplayed) {
			fuelBarDisplayed = false;

			TweenScale.Begin (fuelObject, 0.1f, new Vector3 (1, 0.1f, 1));
			yield return new WaitForSeconds (0.1f);
			TweenScale.Begin (fuelObject, 0.1f, Vector3.one * 0.01f);
			yield return new WaitForSeconds (0.1f);
			fuelObject.transform.localScale = Vector3.one * 0.01f;
			fuelObject.gameObject.SetActive (false);
		}
	}

	public void PausePressed() {
		Debug.Log ("PAUSE");
        
        Controls.Instance.PauseButtonPressed();
	}

    /// <summary>
    /// Debug buttons; each does nothing when no Controls instance exists.
    /// </summary>
    public void NextCheckpoint()
    {
        if (Controls.Instance != null)
        {
            Controls.Instance.DebugLoadNextCheckpoint();
        }
    }

    public void PreviousCheckpoint()
    {
        if (Controls.Instance != null)
        {
            Controls.Instance.DebugLoadPreviousCheckpoint();
        }
    }

	/// <summary>
	/// Finds the scene instance on first access; when several exist, it logs an error and returns
	/// one of them. When none exists, it instantiates the InGameUI prefab from Resources, keeps it
	/// across scene loads and runs Init. A scene instance found here is not initialised by this
	/// getter.
	/// </summary>
	public static InGameUIManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (InGameUIManager)FindObjectOfType(typeof(InGameUIManager));

				if (FindObjectsOfType(typeof(InGameUIManager)).Length > 1)
				{
					Debug.LogError("[Singleton] Something went really wrong " +
						" - there should never be more than 1 singleton!" +
						" Reopenning the scene might fix it.");
					return _instance;
				}

				if (_instance == null)
				{
					GameObject singleton = Object.Instantiate(Resources.Load("Prefabs/GUI/InGameUI")) as GameObject;
					_instance = singleton.GetComponent<InGameUIManager>();
					singleton.name = "(singleton) " + typeof(InGameUIManager).ToString();

					DontDestroyOnLoad(singleton);
					_instance.Init();

					Debug.Log("[Singleton] An instance of " + typeof(InGameUIManager) +
						" is needed in the scene, so '" + singleton +
						"' was created with DontDestroyOnLoad.");
				} else {
					Debug.Log("[Singleton] Using instance already created: " +
						_instance.gameObject.name);
				}
			}

			return _instance;
		}
    }

  	// Controller Functions
    
    public void OnControllerDisconnected()
    {
        // With no controller, the on-screen pause button is offered if the game allows it.
        if (Controls.Instance.pauseButtonAllowed)
        {
            Controls.Instance.ShowPauseButton(true);
        }
    }

    public void OnControllerConnected()
    {
        Controls.Instance.ShowPauseButton(false);
    }

    /// <summary>
    /// The hint appears only on mobile without a controller, when authorized and not already shown,
    /// and only if the player has no soul effects and is not kinematic or in a mini-game. Show and
    /// hide share one routine field, so each cancels the other.
    /// </summary>
    public void ShowJumpHelp(bool _state)
    {
        if (_state)
        {
            if (jumpHelpAuthorized && !jumpHelpDisplayed && (Application.isMobilePlatform) && !MenuController.controllerConnected && !Controls.Instance.HasSoulEffects() && !Controls.Instance.inKinematic && !Controls.Instance.inMiniGame)
            {
                if(m_ShowJumpHelpRoutine != null)
                {
                    StopCoroutine(m_ShowJumpHelpRoutine);
                    m_ShowJumpHelpRoutine = null;
                }
                m_ShowJumpHelpRoutine = ShowJumpHelp();
                StartCoroutine(m_ShowJumpHelpRoutine);
            }
        }
        else
        { 
            if (jumpHelpDisplayed)
            {
                if (m_ShowJumpHelpRoutine != null)
                {
                    StopCoroutine(m_ShowJumpHelpRoutine);
                    m_ShowJumpHelpRoutine = null;
                }
                m_ShowJumpHelpRoutine = HideJumpHelp();
                StartCoroutine(m_ShowJumpHelpRoutine);
            }
        }
    }

    /// <summary>
    /// Sets the flag at once, so repeated show calls are refused while it fades in.
    /// </summary>
    IEnumerator ShowJumpHelp()
    {
        jumpHelpPanel.gameObject.SetActive(true);
        jumpHelpPanel.alpha = 0f;

        jumpHelpDisplayed = true;

        TweenAlpha.Begin(jumpHelpPanel.gameObject, 0.2f, 1f);
        yield return null;
        m_ShowJumpHelpRoutine = null;
    }

    /// <summary>
    /// Clears the flag before fading, so a new show can start during the 0.2 s fade.
    /// </summary>
    IEnumerator HideJumpHelp()
    {
        jumpHelpDisplayed = false;
        TweenAlpha.Begin(jumpHelpPanel.gameObject, 0.2f, 0f);
        yield return new WaitForSeconds(0.2f);
        jumpHelpPanel.gameObject.SetActive(false);        
        m_ShowJumpHelpRoutine = null;
    }

    /// <summary>
    /// Persisted so the choice survives restarts; Init reads it back.
    /// </summary>
    public void JumpHelpAuthorized(bool _newState)
    {
        jumpHelpAuthorized = _newState;
        PlayerPrefsExtensions.SetBool("JumpHelpAuthorized", _newState);
    }

    public bool IsJumpHelpDisplayed()
    {
        return jumpHelpDisplayed;
    }

    public bool IsJumpHelpAuthorized()
    {
        return jumpHelpAuthorized;
    }
}

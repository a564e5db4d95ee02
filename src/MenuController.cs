/*
 * Runs the game's menu and pause interface as one persistent MonoBehaviour. It tracks which panel
 * or popup is showing (UIContext) separately from where the player is (GameState), animates panels
 * in and out with NGUI tweens timed in real time, and loads levels once a loading fade ends.
 * Button clicks enter through ButtonPressed and mostly end in SwitchToUIContext, which sets m_busy
 * and runs SwitchToContextRoutine; that routine may start HideContextRoutine for the old panel,
 * waits, shows the new one, then clears m_busy and calls an optional callback such as a level
 * loader. Update turns InControl, mouse and touch input into hover focus, back and tab navigation,
 * and a pause request it serves only while m_busy is false. Awake's Initialize must run before
 * Start, because Start relies on the flags, music snapshot and singleton it sets; static fields
 * such as the platform suffix, input-mode flags and DebugMode are shared with static helpers and
 * with controllers created on later menu visits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using Trollpants.CloudOnce.Internal.Providers;

/// <summary>
/// The instance that last ran Initialize is the one GetInstance returns, and several static
/// handlers reach the live controller through it rather than through a field of their own.
/// </summary>
public class MenuController : MonoBehaviour
{
	/// <summary>
	/// Names the panel or popup that owns input. Popup values are drawn by m_popupController on top
	/// of the current panel and closed through HidePopup, which swaps the context back instead of
	/// running a hide tween; NONE means no menu panel is up, as during play.
	/// </summary>
	public enum UIContext
	{
		NONE,
		MAIN_MENU,
		OPTIONS_PAGE,
		CHAPTERS,
		DONATION,
		PAUSE,
		BIRTHDATE_POPUP,
		RATE_POPUP,
		SHARE_POPOUP,
		DONATE_POPUP,
		LOADING,
		RECORDINGS_REPLAY,
		GPG_GAMECENTER_POPUP
	}

    /// <summary>
    /// Where the player is, as opposed to what is drawn. Back, Exit, Resume and pause handling
    /// choose their branch from this value, for example Back on the options page returns to
    /// MAIN_MENU or PAUSE depending on it.
    /// </summary>
    public enum GameState
    {
        NONE,
        MAIN_MENU,
        IN_GAME,
        PAUSE,
        KINEMATIC
    }

    public TextAsset localizationFile;

    /// <summary>
    /// Set by CheckOBB at startup and cleared by the polling coroutine once the main expansion file
    /// appears; while it is true, Login skips sign-in and the poll keeps asking for a download.
    /// </summary>
    public static bool OBB_Missing;

    public const string SKU_SMALL_DONATION = "donation";
    public const string SKU_REGULAR_DONATION = "donation5";
    public const string SKU_LARGE_DONATION = "donation20";
    /// <summary>
    /// Static, so it outlives the controller that ReturnToMainMenuRoutine destroys; that routine
    /// sets it back to true.
    /// </summary>
    public static bool ComingFromMenu = true;


    /// <summary>
    /// Linear search by asset name that returns the first clip whose name matches exactly, or null
    /// when none does or the array is empty; commonDialogs must be assigned, since a null array
    /// throws on Length.
    /// </summary>
    public UnityEngine.AudioClip GetClipFromCommonList(string clipName)
    {
        for (int i = 0; i < commonDialogs.Length; i++)
        {
            if (clipName == commonDialogs[i].name)
            {
                return commonDialogs[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Null clips are ignored. Because the shared source's clip is replaced, a new UI sound cuts
    /// off one still playing.
    /// </summary>
    public void PlayUISound(AudioClip _soundToPlay)
    {
        if (_soundToPlay != null)
        {
            m_uiAudioSource.clip = _soundToPlay;
            m_uiAudioSource.Play();
        }
    }

    /// <summary>
    /// Plays the exit tween of a full-screen panel, waits for it in real time, then deactivates the
    /// panel's holder. Popup contexts are skipped, since HidePopup closes them. RealTime.deltaTime
    /// ignores Time.timeScale, so the wait also ends while the game is paused; a 0.4 s tween takes
    /// about 24 frames at 60 fps.
    /// </summary>
    private IEnumerator HideContextRoutine(UIContext _contextToHide)
    {
        bool isPopup = false;
        float waitTime = 0.0f;

        if (DebugMode)
        {
            Debug.Log("Hiding UI Context: " + _contextToHide);
        }

        // These five contexts are drawn by the popup controller and have no holder of their own to
        // slide out.
        if (_contextToHide == UIContext.GPG_GAMECENTER_POPUP || _contextToHide == UIContext.BIRTHDATE_POPUP || _contextToHide == UIContext.DONATE_POPUP || _contextToHide == UIContext.RATE_POPUP || _contextToHide == UIContext.SHARE_POPOUP)
        {
            isPopup = true;
        }

        // Popups fall through here with nothing to do; the else branch handles panels.
        if (isPopup)
        {
        }
        else
        {
            switch (_contextToHide)
            {
                case UIContext.MAIN_MENU:

                    // MAIN_MENU and PAUSE share m_mainHolder; the only difference is
                    // ignoreTimeScale, false here, so in the menu the tween follows scaled time
                    // while the loop below still counts real time.
                    m_mainHolder.GetComponent<TweenPosition>().delay = 0.0f;
                    m_mainHolder.GetComponent<TweenPosition>().duration = 0.4f;
                    m_mainHolder.GetComponent<TweenPosition>().ignoreTimeScale = false;
                    m_mainHolder.GetComponent<TweenPosition>().PlayReverse();

                    waitTime = m_mainHolder.GetComponent<TweenPosition>().duration;

                    // The holder must stay active until its tween has run its duration;
                    // deactivating it sooner would cut the slide off on screen.
                    while (waitTime > 0)
                    {
                        waitTime -= RealTime.deltaTime;
                        yield return null;
                    }

                    // Deactivating the holder is what removes the panel from input and rendering
                    // once it is off screen.
                    m_mainHolder.SetActive(false);

                    break;
                case UIContext.PAUSE:

                    m_mainHolder.GetComponent<TweenPosition>().delay = 0.0f;
                    m_mainHolder.GetComponent<TweenPosition>().duration = 0.4f;
                    // True here so the pause panel slides out even when gameplay time is stopped.
                    m_mainHolder.GetComponent<TweenPosition>().ignoreTimeScale = true;
                    m_mainHolder.GetComponent<TweenPosition>().PlayReverse();

                    waitTime = m_mainHolder.GetComponent<TweenPosition>().duration;

                    while (waitTime > 0)
                    {
                        waitTime -= RealTime.deltaTime;
                        yield return null;
                    }

                    m_mainHolder.SetActive(false);

                    break;
                case UIContext.OPTIONS_PAGE:

                    m_optionsHolder.GetComponent<TweenPosition>().delay = 0.0f;
                    m_optionsHolder.GetComponent<TweenPosition>().duration = 0.4f;
                    m_optionsHolder.GetComponent<TweenPosition>().ignoreTimeScale = true;
                    m_optionsHolder.GetComponent<TweenPosition>().PlayReverse();
					// The options controller resets its state as the slide-out starts, not after
					// the holder is deactivated.
					OptionsController.Instance.ResetOnLeave();

                    waitTime = m_optionsHolder.GetComponent<TweenPosition>().duration;

                    while (waitTime > 0)
                    {
                        waitTime -= RealTime.deltaTime;
                        yield return null;
                    }

                    m_optionsHolder.SetActive(false);
                    break;
                case UIContext.CHAPTERS:

                    // Chapters, recordings and donation panels follow the same 0.4 s reverse slide
                    // as the options page.
                    m_chaptersHolder.GetComponent<TweenPosition>().delay = 0.0f;
                    m_chaptersHolder.GetComponent<TweenPosition>().duration = 0.4f;
                    m_chaptersHolder.GetComponent<TweenPosition>().ignoreTimeScale = true;
                    m_chaptersHolder.GetComponent<TweenPosition>().PlayReverse();

                    waitTime = m_chaptersHolder.GetComponent<TweenPosition>().duration;

                    while (waitTime > 0)
                    {
                        waitTime -= RealTime.deltaTime;
                        yield return null;
                    }

                    m_chaptersHolder.SetActive(false);
                    break;
                case UIContext.RECORDINGS_REPLAY:

                    // Leaving the page stops the recording it plays.
                    RecordingsPageController.Instance.StopCurrentRecordings();
                    m_recordingsHolder.GetComponent<TweenPosition>().delay = 0.0f;
                    m_recordingsHolder.GetComponent<TweenPosition>().duration = 0.4f;
                    m_recordingsHolder.GetComponent<TweenPosition>().ignoreTimeScale = true;
                    m_recordingsHolder.GetComponent<TweenPosition>().PlayReverse();

                    waitTime = m_recordingsHolder.GetComponent<TweenPosition>().duration;

                    while (waitTime > 0)
                    {
                        waitTime -= RealTime.deltaTime;
                        yield return null;
                    }

                    m_recordingsHolder.SetActive(false);
                    break;
                case UIContext.LOADING:

                    // The loading screen fades rather than slides, with a 0.2 s alpha tween.
                    m_loadingHolder.GetComponent<TweenAlpha>().delay = 0.0f;
                    m_loadingHolder.GetComponent<TweenAlpha>().PlayReverse();
                    m_loadingHolder.GetComponent<TweenAlpha>().duration = 0.2f;
                    m_loadingHolder.GetComponent<TweenAlpha>().ignoreTimeScale = true;

                    // Passing null only clears the current hover, so no button keeps a highlight
                    // while the loading screen goes away.
                    HoverObject(null);

                    waitTime = m_loadingHolder.GetComponent<TweenAlpha>().duration;

                    while (waitTime > 0)
                    {
                        waitTime -= RealTime.deltaTime;
                        yield return null;
                    }

                    // Same real-time wait as the other panels before the fade holder is switched
                    // off.
                    m_loadingHolder.SetActive(false);

                    break;
                case UIContext.DONATION:

                    m_donateHolder.GetComponent<TweenPosition>().delay = 0.0f;
                    m_donateHolder.GetComponent<TweenPosition>().duration = 0.4f;
                    m_donateHolder.GetComponent<TweenPosition>().ignoreTimeScale = true;
                    m_donateHolder.GetComponent<TweenPosition>().PlayReverse();

                    waitTime = m_donateHolder.GetComponent<TweenPosition>().duration;

                    while (waitTime > 0)
                    {
                        waitTime -= RealTime.deltaTime;
                        yield return null;
                    }

                    m_donateHolder.SetActive(false);

                    break;
                default:
                    // Reached for NONE and for LOADING-free contexts without a panel, for example
                    // when SwitchToUIContext is asked to hide the previous context while that
                    // context is NONE.
                    Debug.LogWarning("No hide instruction for context " + _contextToHide.ToString());
                    break;
            }
        }
    }

    /// <summary>
    /// Shows specified UI context
    /// </summary>
    private IEnumerator SwitchToContextRoutine(UIContext _newUIContext, bool _hidePrevious,
        UnityEngine.Events.UnityAction _callOnSwitched)
    {
        // Each branch below may pick a button for focus; it is hovered after all branches have
        // run, and only in keyboard or controller mode.
        GameObject objectToSelect = null;
        // Wrapping the optional callback in a UnityEvent lets a null callback pass through safely,
        // since Invoke with no listeners does nothing.
        UnityEngine.Events.UnityEvent
            OnSwitchEvent = new UnityEngine.Events.UnityEvent(); // Generic Event Trigger when switch is done

        if (_callOnSwitched != null)
        {
            OnSwitchEvent.AddListener(_callOnSwitched);
        }

        float waitTime = 0.0f;

        // The hide runs as a separate coroutine started by HideUIContext, so this one has to wait
        // on its own for the old panel to finish leaving.
        if (_hidePrevious)
        {
            HideUIContext(m_uiContext);

            if (m_uiContext != UIContext.NONE || m_uiContext == UIContext.LOADING)
            {
                // A fixed 0.4 s matches the slide durations set in HideContextRoutine, so the new
                // panel starts entering as the old one finishes leaving; a hide from NONE waits a
                // single frame instead.
                waitTime = 0.4f;

                while (waitTime > 0)
                {
                    waitTime -= RealTime.deltaTime;
                    yield return null;
                }
            }
            else
            {
                yield return null;
            }
        }

        // Remembering the outgoing context lets GetDefaultPauseButton and GetDefaultMainButton put
        // focus back on the button that opened the page, such as the options button after leaving
        // OPTIONS_PAGE.
        m_previousContext = m_uiContext;

        if (DebugMode)
        {
            Debug.Log("Switching to UI Context: " + _newUIContext);
        }

        // The new context is recorded before its panel is built, so Update already routes input by
        // it during the entry tween.
        m_uiContext = _newUIContext;
        // Popup contexts set no wait time, so after any hide wait the routine reaches its end in
        // the same frame and clears m_busy at once.
        if (m_uiContext == UIContext.BIRTHDATE_POPUP)
        {
            List<ButtonController.Type> buttonList = new List<ButtonController.Type>();

            buttonList.Add(ButtonController.Type.OK);
            buttonList.Add(ButtonController.Type.CANCEL);
            m_popupController.SetPopup("BirthdayPopup_Title", "BirthdayPopup_Content", buttonList);

            m_popupController.Show();
            // The birth date popup opens with Cancel focused, while the sign-in popup below opens
            // with OK focused.
            HoverObject(m_popupController.GetButton(ButtonController.Type.CANCEL));
        }
        else if (m_uiContext == UIContext.GPG_GAMECENTER_POPUP)
        {
            List<ButtonController.Type> buttonList = new List<ButtonController.Type>();

            buttonList.Add(ButtonController.Type.OK);
            buttonList.Add(ButtonController.Type.CANCEL);
            // The content key gets the suffix from GetMobilePlatformSuffix appended, so it reads
            // "Achievements_Popup_Content_Android".
            m_popupController.SetPopup("Achievements_Popup_Title", "Achievements_Popup_Content" + GetMobilePlatformSuffix(), buttonList);

            m_popupController.Show();
            HoverObject(m_popupController.GetButton(ButtonController.Type.OK));
        }
        else if (m_uiContext == UIContext.LOADING)
        {
            // The holder is activated first, because a tween on an inactive object does not play.
            m_loadingHolder.SetActive(true);

            m_loadingHolder.GetComponent<TweenAlpha>().delay = 0.0f;
            // The routine waits for the fade-in's own duration, so a loader passed as callback
            // runs only once the screen is fully covered.
            waitTime = m_loadingHolder.GetComponent<TweenAlpha>().duration;
            m_loadingHolder.GetComponent<TweenAlpha>().ignoreTimeScale = true;
            m_loadingHolder.GetComponent<TweenAlpha>().PlayForward();
            // The bonus button is hidden as loading starts so it cannot be reached behind the
            // loading screen.
            DisplayBonusButton(false);
        }
        else if (m_uiContext == UIContext.DONATION)
        {
            m_donateHolder.SetActive(true);


            m_donateHolder.GetComponent<TweenPosition>().delay = 0.0f;
            waitTime = m_donateHolder.GetComponent<TweenPosition>().duration;
            m_donateHolder.GetComponent<TweenPosition>().ignoreTimeScale = true;
            m_donateHolder.GetComponent<TweenPosition>().PlayForward();

            // The donation page picks its own default button, and its OnEnable is called directly
            // so it refreshes even if the holder was already active.
            objectToSelect = DonationsPageController.Instance.GetDefaultButton();
            DonationsPageController.Instance.OnEnable();
        }
        else if (m_uiContext == UIContext.MAIN_MENU)
        {
            ConfigureMenuForMainMenu();

            // In scene 0, when any object named Music exists, the music source is taken again from
            // this controller's own child named Music.
            if (Application.loadedLevel == 0 && GameObject.Find("Music") != null)
            {
                m_menuMusic = transform.FindChild("Music").GetComponent<AudioSource>();
            }

            m_mainHolder.SetActive(true);

            m_mainHolder.GetComponent<TweenPosition>().delay = 0.0f;
            m_mainHolder.GetComponent<TweenPosition>().ignoreTimeScale = false;
            waitTime = m_mainHolder.GetComponent<TweenPosition>().duration;
            m_mainHolder.GetComponent<TweenPosition>().PlayForward();

            // Hover focus is set right away here, not through objectToSelect, so it ignores the
            // keyboard-or-controller check below; HoverObject applies its own input-mode check.
            HoverObject(GetDefaultMainButton());

            // A recordings dialog holder left over from the recordings page is destroyed when
            // returning to the main menu, and the reference is cleared so it is not destroyed
            // twice.
            if (RecordingsPageController.Instance != null)
            {
                if (RecordingsPageController.Instance.currentDisplayedDialogsHolder != null)
                {
                    Destroy(RecordingsPageController.Instance.currentDisplayedDialogsHolder.gameObject);
                    RecordingsPageController.Instance.currentDisplayedDialogsHolder = null;
                }
            }
        }
        else if (m_uiContext == UIContext.OPTIONS_PAGE)
        {
            // Turning the holder off and then on forces OnDisable and OnEnable on it and its
            // children even when it was already active, so they run their enable logic again on
            // each visit.
            m_optionsHolder.SetActive(false);
            m_optionsHolder.SetActive(true);

            m_optionsHolder.GetComponent<TweenPosition>().delay = 0.0f;
            m_optionsHolder.GetComponent<TweenPosition>().ignoreTimeScale = true;
            waitTime = m_optionsHolder.GetComponent<TweenPosition>().duration;
            m_optionsHolder.GetComponent<TweenPosition>().PlayForward();
        }
        else if (m_uiContext == UIContext.CHAPTERS)
        {
            m_chaptersHolder.SetActive(false);
            m_chaptersHolder.SetActive(true);

            m_chaptersHolder.GetComponent<TweenPosition>().delay = 0.0f;
            m_chaptersHolder.GetComponent<TweenPosition>().ignoreTimeScale = true;
            waitTime = m_chaptersHolder.GetComponent<TweenPosition>().duration;
            m_chaptersHolder.GetComponent<TweenPosition>().PlayForward();

            // The scroll view is reset to its origin and nudged by -5 before the first chapter
            // button, found by path, is chosen for focus.
            m_chaptersHolder.transform.FindChild("ScrollPanel").GetComponent<UIScrollView>().ResetPosition();
            m_chaptersHolder.transform.FindChild("ScrollPanel").GetComponent<UIScrollView>().Scroll(-5.0f);
            objectToSelect = m_chaptersHolder.transform.FindChild("ScrollPanel/Buttons/1_ChapterOne").gameObject;

        }
        else if (m_uiContext == UIContext.RECORDINGS_REPLAY)
        {
            // Same off-and-on restart as the options page, so the recordings page re-runs its
            // enable logic on each visit.
            m_recordingsHolder.SetActive(false);
            m_recordingsHolder.SetActive(true);

            m_recordingsHolder.GetComponent<TweenPosition>().delay = 0.0f;
            m_recordingsHolder.GetComponent<TweenPosition>().ignoreTimeScale = true;
            waitTime = m_recordingsHolder.GetComponent<TweenPosition>().duration;
            m_recordingsHolder.GetComponent<TweenPosition>().PlayForward();
        }
        else if (m_uiContext == UIContext.PAUSE)
        {
            // The pause menu reuses the main menu holder; ConfigureMenuForPause below swaps which
            // buttons it shows, and the occluder is shown behind it.
            m_mainHolder.SetActive(true);
            ShowOccluder();

            m_mainHolder.GetComponent<TweenPosition>().delay = 0.0f;
            m_mainHolder.GetComponent<TweenPosition>().PlayForward();
            waitTime = m_mainHolder.GetComponent<TweenPosition>().duration;
            m_mainHolder.GetComponent<TweenPosition>().ignoreTimeScale = true;

            ConfigureMenuForPause();

            // Focus goes to the button matching the page left, for example the options button when
            // coming back from OPTIONS_PAGE.
            objectToSelect = GetDefaultPauseButton();

            if (RecordingsPageController.Instance != null)
            {
                if (RecordingsPageController.Instance.currentDisplayedDialogsHolder != null)
                {
                    Destroy(
                        RecordingsPageController.Instance.currentDisplayedDialogsHolder.gameObject);
                    RecordingsPageController.Instance.currentDisplayedDialogsHolder = null;
                }
            }

            // The bonus button is kept out of the pause menu.
            DisplayBonusButton(false);
        }

        // Mouse and touch users get no forced hover; only keyboard or controller navigation needs
        // a focused button.
        if (objectToSelect != null && UsingKeyboardOrController)
        {
            HoverObject(objectToSelect);
        }

        // m_busy stays true until the entry tween has had its full duration, so switch requests
        // made during the transition are dropped rather than queued.
        while (waitTime > 0)
        {
            waitTime -= RealTime.deltaTime;
            yield return null;
        }

        // m_busy is cleared before the callback runs, so a callback that starts another switch is
        // not rejected.
        m_busy = false;
        OnSwitchEvent.Invoke();
        // Listeners are removed after the single invoke; the event is local anyway, so each switch
        // gets a fresh one.
        OnSwitchEvent.RemoveAllListeners();
    }

    /// <summary>
    /// Signs out of the Play Games provider, marks the player as logged out, shuts the cloud
    /// provider down and lets the options page show the signed-out state.
    /// </summary>
    public void LogOut()
    {
        if (DebugMode)
        {
            Debug.Log("Log Out");
        }

        CloudServiceSingletonBase<GooglePlayGamesCloudProvider>.Instance.SignOut();
        LoggedIn = false;
        Cloud.Provider.ShutDown();
        OptionsController.Instance.OnSignedOut();
    }

    /// <summary>
    /// Constant suffix appended to the sign-in popup's localization key.
    /// </summary>
    public string GetMobilePlatformSuffix()
    {
        return "_Android";
    }


    /// <summary>
    /// Setup runs in Awake so the singleton, flags and music snapshot exist before any Start,
    /// including this class's own.
    /// </summary>
    void Awake()
    {
        Initialize ();
    }

    // A controller destroyed on the way back to the menu takes its sign-in handlers with it.
    void OnDestroy()
    {
        if (m_signInHandlersAdded)
        {
            Cloud.Provider.OnInitializeComplete -= CloudOnceInitializeComplete;
            Cloud.Provider.OnSignInFailed -= CloudOnceSignedInFailed;
            Cloud.Provider.OnSignedIn -= CloudOnceSignedInSuccess;
        }
    }

    #region Input Callbacks

    /// <summary>
    /// Inspector flags. m_debug feeds the static DebugMode and also skips the expansion-file
    /// requirement, shows the chapters and bonus buttons, keeps the Reporter object and logs every
    /// pressed control.
    /// </summary>
    public bool m_demo;
    public bool m_beta;
    public bool m_debug;
    public bool m_forceTreeEnding;
    public bool m_screenshotsMode;

    /// <summary>
    /// Static so static helpers and other classes can check it without a controller instance.
    /// </summary>
    public static bool DebugMode;
    /// <summary>
    /// Set when a device whose name does not contain "Remote" and is not "None" attaches, cleared
    /// when such a device detaches; GetInteractionKey falls back to scanning devices when it is
    /// null.
    /// </summary>
    public static InputDevice activeInputController;

    static public bool ScreenshotMode;


    /// <summary>
    /// Resets every flag the controller owns, then reads saved settings and progress; m_menuMusic
    /// and m_optionsHolder must be assigned in the inspector, because both are used here.
    /// </summary>
    public void Initialize()
    {
        DebugMode = m_debug;
        ScreenshotMode = m_screenshotsMode;

        // The static handlers are removed before they are added, so a controller made again on
        // each return to the menu does not add them twice.
        InputManager.OnDeviceAttached -= OnControllerConnectedInControl;
        InputManager.OnDeviceDetached -= OnControllerDisconnectedInControl;
        InputManager.OnDeviceAttached += OnControllerConnectedInControl;
        InputManager.OnDeviceDetached += OnControllerDisconnectedInControl;

        // Only iPhone builds get a target frame rate set here.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.targetFrameRate = 60;
        }

        //Screenshot Mode
        if (PlayerPrefs.HasKey("Show_UI"))
        {
            m_screenshotsMode = !PlayerPrefsExtensions.GetBool("Show_UI");
            ScreenshotMode = m_screenshotsMode;
        }
        else
        {
            PlayerPrefsExtensions.SetBool("Show_UI", true);
            ScreenshotMode = false;
            m_screenshotsMode = false;
        }

        // Starts as "_Mobile" or "_PC"; controller attach and detach later switch it to or from
        // the "_WithController" variants. It is static, so a new controller resets it to the
        // non-controller form.
        m_platformSuffix = "_Mobile";

        // Snapshot that ReduceMusicRoutine restores to; Start takes it again after applying the
        // saved music volume.
        m_previousMenuMusicVolume = m_menuMusic.volume;

        if (!Application.isMobilePlatform)
        {
            m_platformSuffix = "_PC";
        }

        m_newGameRequested = false;
        m_hasBirthDateValue = false;
        m_resumeFromPausePressed = false;
        m_busy = false;
        m_pauseRequested = false;
        controllerConnected = false;

        // The options holder is switched on here; SwitchToContextRoutine later toggles it off and
        // on each time the options page opens.
        m_optionsHolder.SetActive(true);

        m_instance = this;
        m_gameIsQuitting = false;
        // The controller persists across scene loads. ReturnToMainMenuRoutine and the game's,
        // beta's and demo's ends (Controls) destroy it so the menu scene can create a fresh one.
        DontDestroyOnLoad(gameObject);

        // Both the current and previous context start as MAIN_MENU, so the first
        // GetDefaultMainButton call sees no page to return focus to.
        m_uiContext = UIContext.MAIN_MENU;
        m_previousContext = UIContext.MAIN_MENU;
        m_gameState = GameState.MAIN_MENU;

        m_comingFromGame = false;
        m_isLaunchingNewGame = false;
        m_gameFinishedAtLeastOnce = false;
        // This default is replaced at once by CheckSaveForResume below.
        m_hasGameToResume = true;
        m_previousGameState = GameState.NONE;



        // The saved quality index is applied only when present; otherwise the project's current
        // quality level stays.
        if (PlayerPrefs.HasKey("Quality_Setting"))
        {
            int qualityLevel = PlayerPrefs.GetInt("Quality_Setting");
            QualitySettings.SetQualityLevel(qualityLevel);
        }

        // Real-time reflection probes are off unless the saved setting turns them on.
        bool reflectionOn = false;

        if (PlayerPrefs.HasKey("Reflections_Mode"))
        {
            reflectionOn = PlayerPrefsExtensions.GetBool("Reflections_Mode");
        }

        QualitySettings.realtimeReflectionProbes = reflectionOn;

        // These read PlayerPrefs into m_hasBirthDateValue, m_hasGameToResume, m_levelToResume and
        // m_gameFinishedAtLeastOnce, which ConfigureMenuForMainMenu uses when the main menu is
        // shown.
        CheckSaveForBirthdate();
        CheckSaveForResume();
        CheckSaveForFinished();

        OpenIABInitialization();

        BindControls();

        // Cleared before the check, so a platform that skips CheckOBB never counts the expansion
        // file as missing.
        OBB_Missing = false;

        if (Application.platform == RuntimePlatform.Android)
        {
		    CheckOBB();
		}
    }

    /// <summary>
    /// Flags a missing main expansion file and starts its download. A null storage path only logs a
    /// warning, leaving OBB_Missing false, and debug builds never count the file as missing.
    /// </summary>
    public void CheckOBB()
    {
        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            return;
        }

        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            Debug.LogWarning("External Storage Not available for OBB file!");
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath (expPath);

            // Only the main file decides the result; debug builds take the else branch even
            // without it.
            if (mainPath == null && !m_debug)
            {
                OBB_Missing = true;
                Debug.LogWarning ("OBB Missing! Downloading...");
                GetOBBNow();
            }
            else
            {
                OBB_Missing = false;
                Debug.Log ("OBB Found!");
            }
        }
    }

    public void GetOBBNow()
    {        
        GooglePlayDownloader.FetchOBB();
    }

    void OpenIABInitialization()
    {
    }


    /// <summary>
    /// Registered in InitPermissionn for purchase results. A success tells the donation page, if
    /// one exists, and the please-wait popup is hidden whenever a controller exists, whatever the
    /// result.
    /// </summary>
    public void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            if (DonationsPageController.Instance != null)
            {
                DonationsPageController.Instance.DonationSuccessfull();
            }
        }

        if (MenuController.GetInstance() != null)
        {
            HidePleaseWait();
        }
    }

    /// <summary>
    /// A birth year counts as stored only when the key exists and is not -1.
    /// </summary>
    private void CheckSaveForBirthdate()
    {
        if (PlayerPrefs.HasKey("Player_Birth_Year") && PlayerPrefs.GetInt("Player_Birth_Year") != -1)
        {
            m_hasBirthDateValue = true;
        }
        else
        {
            m_hasBirthDateValue = false;
        }
    }

    /// <summary>
    /// Only the key's presence matters; its value is not read.
    /// </summary>
    private void CheckSaveForFinished()
    {
        if (PlayerPrefs.HasKey("Game_Finished"))
        {
            m_gameFinishedAtLeastOnce = true;
        }
        else
        {
            m_gameFinishedAtLeastOnce = false;
        }
    }

    /// <summary>
    /// Lowers the menu music for a time and then restores it. Only one reduction runs at a time: a
    /// new call stops the running one and restores the volume first. Calling (0.1, 3) then (0.2, 1)
    /// a second later gives 0.1, then 0.2, then the saved volume at about 2 s.
    /// </summary>
    public void ReduceMenuMusicVolume(float newVolume, float reductionDuration)
    {
        if (m_musicReductionRoutine != null)
        {
            StopCoroutine(m_musicReductionRoutine);
            if (m_menuMusic != null)
            {
                m_menuMusic.volume = m_previousMenuMusicVolume;
            }
        }
            
        m_musicReductionRoutine = ReduceMusicRoutine(newVolume, reductionDuration);
        StartCoroutine(m_musicReductionRoutine);
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, unlike the RealTime loops used for the panel tweens.
    /// </summary>
    private IEnumerator ReduceMusicRoutine(float newVolume, float reductionDuration)
    {
        if (m_menuMusic != null)
        {
            m_menuMusic.volume = newVolume;
        }

        yield return new WaitForSeconds(reductionDuration);

        if (m_menuMusic != null)
        {
            m_menuMusic.volume = m_previousMenuMusicVolume;
        }
    }

    /// <summary>
    /// A save counts as resumable when Current_Level is above 1, or is 1 with a checkpoint that is
    /// neither empty nor "Start". Missing keys read as 0 and an empty string, so a fresh install
    /// has nothing to resume. Level 1 saves with progress also have the jet pack set to "No".
    /// </summary>
    private void CheckSaveForResume()
    {
        m_hasGameToResume = false;
        if (PlayerPrefs.GetInt("Current_Level") > 1 || (PlayerPrefs.GetString("Last_Checkpoint") != string.Empty && PlayerPrefs.GetString("Last_Checkpoint") != "Start" && PlayerPrefs.GetInt("Current_Level") == 1))
        {
            if (PlayerPrefs.GetInt("Current_Level") == 1)
            {
                PlayerPrefs.SetString("Has_JetPack", "No");
            } 
                
            m_levelToResume = PlayerPrefs.GetInt("Current_Level");
            m_hasGameToResume = true;
        }
    }

    #endregion
    #region InControl Functions (Controller Management)

    /// <summary>
    /// Set by ExitGame so a second exit request does not start another quit routine.
    /// </summary>
    private bool m_gameIsQuitting;
    /// <summary>
    /// Set by Login once the sign-in handlers are attached, and checked by OnDestroy before
    /// removing them.
    /// </summary>
    private bool m_signInHandlersAdded;
    private static MenuController m_instance;
    private GameState m_previousGameState;
    /// <summary>
    /// Raised by the pause action, the on-screen pause button or Cancel in the pause menu, and
    /// served in Update once no switch is running.
    /// </summary>
    private bool m_pauseRequested;
    /// <summary>
    /// Set by Resume in the pause menu; Update treats it like a pause request and unpauses.
    /// </summary>
    private bool m_resumeFromPausePressed;
    /// <summary>
    /// Build index read from Current_Level by CheckSaveForResume and loaded by LoadLevelToResume.
    /// </summary>
    private int m_levelToResume;
    private bool m_hasBirthDateValue;
    /// <summary>
    /// Lets the birth date OK action start a new game instead of resuming.
    /// </summary>
    private bool m_newGameRequested;
    private static string m_platformSuffix;
	public AudioSource m_menuMusic;
	private bool m_inChapterMode;
    /// <summary>
    /// While true, Update skips all menu input, controller polling and pause handling.
    /// </summary>
    public static bool PleaseWaitDisplayed;
    /// <summary>
    /// Set by PauseButtonPressed so the on-screen button counts as a pause press in Update even
    /// without the pause action.
    /// </summary>
    private bool m_pauseButtonPressed;
    public AudioSource m_uiAudioSource;
    /// <summary>
    /// Cancel on the chapters page sends OnClick to this button, so it takes the same path as a
    /// click.
    /// </summary>
    public GameObject m_chaptersBackButton;

    /// <summary>
    /// Searched by name in GetClipFromCommonList.
    /// </summary>
    public AudioClip[] commonDialogs;


	public static void BindControls()
	{
		InControlSingleton.Instance.BindControls();
	}

    /// <summary>
    /// Devices whose name contains "Remote" or equals "None" are ignored; any other device becomes
    /// the active controller, controls are bound again, and Controls, if present, switches to
    /// controller mode.
    /// </summary>
    public static void OnControllerConnectedInControl(InputDevice newDevice)
    {
        if (!newDevice.Name.Contains("Remote") && newDevice.Name != "None")
        {
            activeInputController = newDevice;
            BindControls();

            if (Controls.Instance != null)
            {
                Controls.Instance.OnControllerConnected();
                Controls.Instance.NowUsingKeyboardOrController(true);
            }
        }
    }

    /// <summary>
    /// A detaching device clears the active controller whenever its name lacks "Remote", even if
    /// another controller is still attached.
    /// </summary>
    public static void OnControllerDisconnectedInControl(InputDevice newDevice)
    {
        if (!newDevice.Name.Contains("Remote"))
        {
            activeInputController = null;
        }
    }

    #endregion




    /// <summary>
    /// Registers the billing callbacks and opens the store. A finished setup reaches
    /// OnBillingConnected, which asks for product details, and their arrival reaches
    /// OnRetriveProductsFinised, which restores a past donation.
    /// </summary>
    public void InitPermissionn()
    {
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
    }
    public void AskForCameraPermission()
    {
        
    }

	/// <summary>
	/// Polls while the main expansion file is missing, about every 0.12 s: a still-missing file
	/// triggers another fetch, and a found one clears the flag and calls OnOBBDownloaded. Started
	/// by name in Start so it can be stopped by name; if the file was present, the loop ends before
	/// its first wait.
	/// </summary>
	private IEnumerator CheckForOBBRegularily ()
	{
		while (OBB_Missing) {
            yield return new WaitForSeconds(0.1f);

			string expPath = GooglePlayDownloader.GetExpansionFilePath ();
			string mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
			
			if (mainPath == null) {
				OBB_Missing = true;
				GetOBBNow ();
			} else if (OBB_Missing) {
				OBB_Missing = false;
				OnOBBDownloaded();
			}
		    yield return new WaitForSeconds(0.02f);
		}
	}

	public void OnOBBDownloaded ()
	{	
        // The poll is stopped by its name, matching how Start started it.
        StopCoroutine("CheckForOBBRegularily");
        Debug.LogWarning ("OBB Finished Downloading!");
        // Sign-in is skipped while the file is missing, so it happens here once the download ends,
        // but only if the player accepted sign-in earlier; otherwise the signed-out state is
        // shown.
        if (PlayerPrefs.HasKey("GPG_GameCenter_Accepted") && PlayerPrefsExtensions.GetBool("GPG_GameCenter_Accepted")) 
        {
            Login();
        }
        else
        {
            OptionsController.Instance.OnSignedOut ();
            LoggedIn = false;
        }
	}



    /// <summary>
    /// Runs after Initialize. Order: store setup, expansion-file polling, screen resolution, then
    /// either the sign-in prompt or login and the main menu, then volumes and controller detection.
    /// </summary>
    void Start()
    {
        InitPermissionn();

        if (!m_debug)
        {
            if (GameObject.Find("Reporter") != null)
            {
                Destroy(GameObject.Find("Reporter"));
            }
        }

        // The please-wait popup starts hidden, so PleaseWaitDisplayed does not block input before
        // it is first shown.
        m_pleaseWait.SetActive(false);

        Invoke("AskForCameraPermission", 0.5f);

		StartCoroutine ("CheckForOBBRegularily");


        // Set Resolution
        int resIndex = -1;
        // A saved index is applied only when it is not -1 and within the options controller's
        // resolution list; resolutions are set fullscreen at 60 Hz, but not on iPhone.
        if (PlayerPrefs.HasKey("Resolution_Index"))
        {
            resIndex = PlayerPrefs.GetInt("Resolution_Index");
            if (resIndex != -1 && resIndex < OptionsController.Instance.GetAvailableResolutions().Count)
            {
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    Screen.SetResolution(OptionsController.Instance.GetAvailableResolutions()[resIndex].width,
                    OptionsController.Instance.GetAvailableResolutions()[resIndex].height, true, 60);
                }

                // Control rectangles are refreshed after a resolution change so on-screen controls
                // match the new screen size.
                if (Controls.Instance != null)
                {
                    Controls.Instance.UpdateControlRects();
                }
                UpdateRoot();
            }
        }
        else if (Application.isMobilePlatform)
        {
            if (Camera.main.aspect >= 1.7)
            {
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    Screen.SetResolution(1280, 720, true, 60);
                }
            }
            else
            {
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    Screen.SetResolution(1280, 768, true, 60);
                }
            }

            if (Controls.Instance != null)
            {
                Controls.Instance.UpdateControlRects();
            }
            UpdateRoot();


            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                // Storing an index means later launches take the saved-index branch above.
                PlayerPrefs.SetInt("Resolution_Index", 1);
            }
        }

        // A mobile player who has never answered the sign-in prompt gets it first; the main menu
        // is not shown here, because the popup's OK, Yes, No and Cancel actions switch to
        // MAIN_MENU after the answer.
        if (Application.isMobilePlatform && !PlayerPrefs.HasKey("GPG_GameCenter_Accepted"))
        {
            DisplayGPGPopup();
        }
        else
        {
            // Mobile players who accepted before log in now; declined players and desktop players
            // start signed out.
            if (Application.isMobilePlatform)
            {
                if (PlayerPrefsExtensions.GetBool("GPG_GameCenter_Accepted"))
                {
                    Login();
                }
                else
                {
                    OptionsController.Instance.OnSignedOut();
                    LoggedIn = false;
                }
            }
            else
            {
                
                OptionsController.Instance.OnSignedOut();
                LoggedIn = false;
            }
            SwitchToUIContext(UIContext.MAIN_MENU, false,null);
        }
        

        InGameUIManager.Instance.Init();
        // Chapter mode is read from PlayerPrefs; when the key is absent, it is written as false.
        if (PlayerPrefs.HasKey("PlayingChapterMode"))
        {
            m_inChapterMode = PlayerPrefsExtensions.GetBool("PlayingChapterMode");
        }
        else
        {
            SetIsInChapterMode(false);
        }


        // Default volumes are written only when a key is missing, so saved choices are kept.
        if (!PlayerPrefs.HasKey("Music_Volume"))
        {
            PlayerPrefs.SetFloat("Music_Volume", 0.46f);
        }

        if (!PlayerPrefs.HasKey("Dialogs_Volume"))
        {
            PlayerPrefs.SetFloat("Dialogs_Volume", 0.55f);
        }

        if (!PlayerPrefs.HasKey("SFX_Volume"))
        {
            PlayerPrefs.SetFloat("SFX_Volume", 0.5f);
        }


        // The saved music volume is applied and the restore snapshot taken again from it.
        m_menuMusic.volume = PlayerPrefs.GetFloat("Music_Volume");
        m_previousMenuMusicVolume = m_menuMusic.volume;


        // A device already active at startup is treated as newly attached, running both the
        // InControl handler and the UI handler.
        if (InputManager.ActiveDevice != null && !InputManager.ActiveDevice.Name.Contains("Remote") && InputManager.ActiveDevice.Name != "None")
        {
            OnControllerConnectedInControl(InputManager.ActiveDevice);
            OnControllerConnected(InputManager.ActiveDevice);
        }
    }

	/// <summary>
	/// Static version of the startup controller check at the end of Start, for callers without a
	/// controller instance.
	/// </summary>
	public static void InitiateControlsDebug ()
	{
		if (InputManager.ActiveDevice != null && !InputManager.ActiveDevice.Name.Contains("Remote") && InputManager.ActiveDevice.Name != "None")
		{
            MenuController.OnControllerConnectedInControl(InputManager.ActiveDevice);
            MenuController.OnControllerConnected(InputManager.ActiveDevice);
        }
	}


    // Please wait Popup Functions
    public void ShowPleaseWait(string key, bool instant = false)
    {
        if (m_currentPleaseWaitShowRoutine != null)
        {
            StopCoroutine(m_currentPleaseWaitShowRoutine);
            if (m_pleaseWait.GetComponent<TweenAlpha>() != null)
            {
                Destroy(m_pleaseWait.GetComponent<TweenAlpha>());
            }
            m_pleaseWait.SetActive(false);
        }

        if (m_currentPleaseWaitHideRoutine != null)
        {
            StopCoroutine(m_currentPleaseWaitHideRoutine);

            if (m_pleaseWait.GetComponent<TweenAlpha>() != null)
            {
                Destroy(m_pleaseWait.GetComponent<TweenAlpha>());
            }
            m_pleaseWait.SetActive(false);
        }

        m_currentPleaseWaitShowRoutine = ShowPleaseWaitRoutine(key, instant);
        StartCoroutine(m_currentPleaseWaitShowRoutine);
    }

    /// <summary>
    /// Interrupts a show or hide in progress, then fades out after an optional real-time delay.
    /// Once the show routine has finished it clears its own handle, so a later hide leaves the
    /// popup visible until the fade; a hide in the same frame as the show switches it off at once.
    /// </summary>
    public void HidePleaseWait(float delay = 0.0f)
    {
        if (m_currentPleaseWaitShowRoutine != null)
        {
            StopCoroutine(m_currentPleaseWaitShowRoutine);
            m_pleaseWait.gameObject.SetActive(false);
        }

        if (m_currentPleaseWaitHideRoutine != null)
        {
            StopCoroutine(m_currentPleaseWaitHideRoutine);
            m_pleaseWait.gameObject.SetActive(false);
        }

        m_currentPleaseWaitHideRoutine = HidePleaseWaitRoutine(delay);
        StartCoroutine(m_currentPleaseWaitHideRoutine);
    }

    /// <summary>
    /// Raises PleaseWaitDisplayed first, so Update stops handling menu input from this frame on.
    /// The animated path sets the localized text and fades alpha from 0 to 1 over 0.2 s in real
    /// time.
    /// </summary>
    private IEnumerator ShowPleaseWaitRoutine(string textID, bool instant)
    {
        PleaseWaitDisplayed = true;
        m_pleaseWait.SetActive(true);
        if (!instant)
        {
            m_pleaseWait.GetComponent<UIPanel>().alpha = 0.0f;
            m_pleaseWait.transform.FindChild("Text").GetComponent<UILabel>().text =
                Localization.Get(textID);
            UITweener alphaTween = TweenAlpha.Begin(m_pleaseWait, 0.2f, 1.0f);
            alphaTween.ignoreTimeScale = true;
            alphaTween.PlayForward();
        }

        yield return null;
        // The handle is cleared one frame after starting, so later ShowPleaseWait and
        // HidePleaseWait calls treat the show as finished.
        m_currentPleaseWaitShowRoutine = null;
    }

    /// <summary>
    /// Waits the delay in real time, fades for 0.3 s, then removes the tween component so the next
    /// TweenAlpha.Begin starts fresh. HidePleaseWait(0.5) keeps the popup up about 0.5 s and gone
    /// about 0.8 s after the call.
    /// </summary>
    private IEnumerator HidePleaseWaitRoutine(float delay = 0.0f)
    {
        float waited = delay;

        if (waited != 0)
        {
            while (waited > 0)
            {
                waited -= RealTime.deltaTime;
                yield return null;
            }
        }

        UITweener alphaTween = TweenAlpha.Begin(m_pleaseWait, 0.3f, 0.0f);
        alphaTween.ignoreTimeScale = true;
        alphaTween.PlayForward();

        waited = 0.3f;

        while (waited > 0)
        {
            waited -= RealTime.deltaTime;
            yield return null;
        }

        if (m_pleaseWait.GetComponent<TweenAlpha>() != null)
        {
            Destroy(m_pleaseWait.GetComponent<TweenAlpha>());
        }
        m_pleaseWait.gameObject.SetActive(false);
        // Input handling in Update resumes only here, after the fade has ended.
        PleaseWaitDisplayed = false;
        m_currentPleaseWaitHideRoutine = null;

        if (DebugMode)
        {
            Debug.Log("Hide Please Wait done!");
        }
    }
    // End of Please wait Popup Functions

    // Bonus
    public void DisplayBonusButton(bool state)
    {
        m_bonusButton.SetActive(state);
        m_bonusButton.transform.parent.GetComponent<UITable>().Reposition();
    }


    // Misc
    public bool HasGameToResume()
    {
        return m_hasGameToResume;
    }

    /// <summary>
    /// Returns the instance set by the latest Initialize; static handlers use it to reach the live
    /// controller.
    /// </summary>
    public static MenuController GetInstance()
    {
        return m_instance;
    }

    public void UpdateRoot()
    {
    }

    #region Button Related Functions

    /// <summary>
    /// Activates button function
    /// </summary>
    /// <param name="_typePressed">Type of button pressed.</param>
    public void ButtonPressed(ButtonController.Type _typePressed)
    {
        switch (_typePressed)
        {
            case ButtonController.Type.NEW_GAME:
                SelectAppropriateNewGameAction();
                break;
            case ButtonController.Type.RESUME:
                SelectAppropriateResumeAction();
                break;
            case ButtonController.Type.CHAPTERS:
                ShowChaptersSelection();
                break;
            case ButtonController.Type.LAST_CHECKPOINT:
                LoadLastCheckpoint();
                break;
            case ButtonController.Type.RESTART_LEVEL:
                RestartCurrentLevel();
                break;
            case ButtonController.Type.RECORDINGS:
                DisplayRecordingsReplayPage();
                break;
            case ButtonController.Type.EXIT:
                SelectAppropriateExitAction();
                break;
            case ButtonController.Type.OK:
                SelectAppropriateOKAction();
                break;
            case ButtonController.Type.YES:
                SelectAppropriateYesAction();
                break;
            case ButtonController.Type.NO:
                SelectAppropriateNoAction();
                break;
            case ButtonController.Type.BACK:
                SelectAppropriateBackAction();
                break;
            case ButtonController.Type.BONUS:
                BonusButtonPressed();
                break;
            case ButtonController.Type.CANCEL:
                SelectAppropriateCancelAction();
                break;
            case ButtonController.Type.OPTIONS:
                DisplayOptions(true);
                break;
            case ButtonController.Type.RATE:
                ShowRatingPage();
                break;
            case ButtonController.Type.DONATION:
                ShowDonationPage();
                break;
            case ButtonController.Type.BIRTHYEAR:
                BirthYearPressed();
                break;
            case ButtonController.Type.TAB_ACCOUNT_OPTIONS:
                OptionsController.Instance.SwitchToTab(OptionsController.Tabs.OTHER);
                break;
            case ButtonController.Type.TAB_CONTROLS_OPTIONS:
                OptionsController.Instance.SwitchToTab(OptionsController.Tabs.CONTROLS);
                break;
            case ButtonController.Type.TAB_GAME_OPTIONS:
                OptionsController.Instance.SwitchToTab(OptionsController.Tabs.GAME);
                break;
            case ButtonController.Type.TAB_GRAPHICS_OPTIONS:
                OptionsController.Instance.SwitchToTab(OptionsController.Tabs.GRAPHICS);
                break;
            case ButtonController.Type.RESOLUTION:
                OptionsController.Instance.SelectNextResolution();
                break;
            case ButtonController.Type.REFLECTIONS:
                OptionsController.Instance.SelectNextReflectionMode();
                break;
            case ButtonController.Type.SHADOWS:
                OptionsController.Instance.SelectNextShadowMode();
                break;
            case ButtonController.Type.LIGHTING:
                OptionsController.Instance.SelectNextLightingMode();
                break;
            case ButtonController.Type.QUALITY:
                OptionsController.Instance.SelectNextQualityMode();
                break;
            case ButtonController.Type.QUALITY_APPLY:
                // Started by name, so the routine can wait several frames behind the please-wait
                // popup.
                StartCoroutine("ApplyQualityRoutine");
                break;
            case ButtonController.Type.SUBTITLES:
                OptionsController.Instance.ToggleSubtitles();
                break;
            case ButtonController.Type.VIBRATION:
                OptionsController.Instance.ToggleVibration();
                break;
            case ButtonController.Type.SCREENSHOT_MODE:
                OptionsController.Instance.ToggleScreenshotMode();
                break;
            case ButtonController.Type.INVERT_X:
                OptionsController.Instance.ToggleInvertX();
                break;
            case ButtonController.Type.INVERT_Y:
                OptionsController.Instance.ToggleInvertY();
                break;
            case ButtonController.Type.SIGN_IN_OUT:
                OptionsController.Instance.SignInOrOut();
                break;
            case ButtonController.Type.CHAPTER_1:
                ReplayChapter(1);
                break;
            case ButtonController.Type.CHAPTER_2:
                ReplayChapter(2);
                break;
            case ButtonController.Type.CHAPTER_3:
                ReplayChapter(3);
                break;
            case ButtonController.Type.CHAPTER_4:
                ReplayChapter(4);
                break;
            case ButtonController.Type.CHAPTER_5:
                ReplayChapter(5);
                break;
            case ButtonController.Type.CHAPTER_1_RECORDINGS:
                RecordingsPageController.Instance.SwitchToTab(RecordingsPageController.Tabs.CHAPTER1);
                break;
            case ButtonController.Type.CHAPTER_2_RECORDINGS:
                RecordingsPageController.Instance.SwitchToTab(RecordingsPageController.Tabs.CHAPTER2);
                break;
            case ButtonController.Type.CHAPTER_3_RECORDINGS:
                RecordingsPageController.Instance.SwitchToTab(RecordingsPageController.Tabs.CHAPTER3);
                break;
            case ButtonController.Type.CHAPTER_4_RECORDINGS:
                RecordingsPageController.Instance.SwitchToTab(RecordingsPageController.Tabs.CHAPTER4);
                break;
            case ButtonController.Type.CHAPTER_5_RECORDINGS:
                RecordingsPageController.Instance.SwitchToTab(RecordingsPageController.Tabs.CHAPTER5);
                break;
            case ButtonController.Type.RESTORE_PURCHASES:
                RequestToRestorePurchases();
                break;
            case ButtonController.Type.LANGUAGE:
                OptionsController.Instance.SelectNextLanguage();
                break;
            case ButtonController.Type.DONATE_SMALL:
                DonationsPageController.Instance.SmallDonation();
                break;
            case ButtonController.Type.DONATE_REGULAR:
                DonationsPageController.Instance.RegularDonation();
                break;
            case ButtonController.Type.DONATE_LARGE:
                DonationsPageController.Instance.LargeDonation();
                break;
            case ButtonController.Type.FACEBOOK_LIKE:
                FacebookLikeUs();
                break;
            case ButtonController.Type.TWITTER_FOLLOW:
                TwitterFollow();
                break;
            case ButtonController.Type.SHARE_GAME:
                ShareGame();
                break;
            case ButtonController.Type.GET_ON_PC:
                GetOnPC();
                break;
            case ButtonController.Type.ACHIEVEMENTS:
                // A signed-in player gets the provider's achievements overlay; otherwise a
                // non-guest sign-in is started instead. Leaderboards below follow the same rule.
                if (Cloud.Provider.IsSignedIn)
                {
                    Cloud.Provider.Achievements.ShowOverlay();
                }
                else
                {
                    GooglePlayGamesCloudProvider.IsGuestUserDefault = false;
                    Cloud.Provider.Initialize (false);
                }
                break;
            case ButtonController.Type.LEADERBOARDS:
                if (Cloud.Provider.IsSignedIn)
                {
                    Cloud.Provider.Leaderboards.ShowOverlay(string.Empty);
                }
                else
                {
                    GooglePlayGamesCloudProvider.IsGuestUserDefault = false;
                    Cloud.Provider.Initialize (false);
                }
                break;
            default:
                Debug.LogWarning("No action defined for pressed button " + _typePressed.ToString());
                break;
        }

        if (DebugMode)
        {
            Debug.Log(_typePressed.ToString() + " button clicked");
        }
    }

    /// <summary>
    /// Waits 0.21 s of unscaled time, just past the popup's 0.2 s fade-in, so it is fully visible
    /// before the settings apply. It then waits 0.5 s and hides with a 0.5 s delay plus the 0.3 s
    /// fade, about 1.5 s plus the apply time in all.
    /// </summary>
    private IEnumerator ApplyQualityRoutine()
    {
        ShowPleaseWait("PleaseWait");

        float waited = 0.21f;

        while (waited > 0.0f)
        {
            waited -= Time.unscaledDeltaTime;
            yield return null;
        }

        OptionsController.Instance.ApplyQualitySettings();

        waited = 0.5f;

        while (waited > 0.0f)
        {
            waited -= Time.unscaledDeltaTime;
            yield return null;
        }

        HidePleaseWait(0.5f);
    }

    public void BonusButtonPressed()
    {
        // The bonus scene loads from the callback, after the loading screen has faded in.
        SwitchToUIContext(UIContext.LOADING, true, LoadBonusLevel);
    }

    /// <summary>
    /// The menu scene and unused assets are released before the new scene loads; the controller
    /// itself survives through DontDestroyOnLoad.
    /// </summary>
    public void LoadBonusLevel()
    {
        Application.UnloadLevel(0);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("Bonus");
    }

    public void FacebookLikeUs()
    {
        Application.OpenURL("https://links.example/like");
    }

    public void TwitterFollow()
    {
        Application.OpenURL ("https://links.example/follow");
    }

    public void ShareGame()
    {
        AndroidSocialGate.StartShareIntent("Share Fractal Space", "Here's a cool First Person Puzzle Game called #FractalSpace! Try it out!\nAndroid: https://links.example/android\niOS: https://links.example/ios", "");
    }

    public void GetOnPC()
    {
        Application.OpenURL ("http://links.example/pc");
    }

    public void RequestToRestorePurchases()
    {
        // The popup is hidden by OnRetriveProductsFinised once Android returns the product
        // details.
        GetInstance().ShowPleaseWait("PleaseWait");

        if (Application.platform == RuntimePlatform.Android)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
        }
    }


    /// <summary>
    /// Removes itself first, so each subscription made in InitPermissionn handles a single setup
    /// result; a successful setup asks for product details.
    /// </summary>
    private static void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if (result.isSuccess)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
        } 

        Debug.Log("Connection Response: " + result.response + " " + result.message);
    }

    /// <summary>
    /// Any recorded purchase counts as a donation. With a donation page present, the page handles
    /// it; otherwise Has_Donated is saved and, in the Menu scene, the bonus button appears. The
    /// please-wait popup is hidden whatever the result.
    /// </summary>
    private static void OnRetriveProductsFinised(BillingResult result)
    {    
        if (result.isSuccess)
        {                
            bool hasDonated = false;

            if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Purchases != null && SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Purchases.Count > 0)
            {
                hasDonated = true;

                if (DebugMode)
                {
                    Debug.Log ("Has donated!");
                }
            }

            if (hasDonated)
            {
                if (DonationsPageController.Instance != null)
                {
                    DonationsPageController.Instance.DonationSuccessfull();
                }
                else
                {
                    PlayerPrefs.SetInt("Has_Donated", 1);

                    if (Application.loadedLevelName == "Menu")
                    {
                        GetInstance().DisplayBonusButton(true);
                    }
                }
            }
        }

        if (GetInstance() != null)
        {
            GetInstance().HidePleaseWait();
        }

        Debug.Log("Connection Responce: " + result.response + " " + result.message);
	}

    public void DisplayRecordingsReplayPage()
    {
        SwitchToUIContext(UIContext.RECORDINGS_REPLAY, true);
    }

    public void RestartCurrentLevel()
    {
        // Hides the pause menu to NONE and restarts the level once the slide-out ends.
        SwitchToUIContext(UIContext.NONE, true, RestartCurrentLevelNow);
    }

    public void LoadLastCheckpoint()
    {
        SwitchToUIContext(UIContext.NONE, true, LoadLastCheckpointNow);
    }

    /// <summary>
    /// The occluder shown with the pause menu is removed first. Restarting in build index 1 also
    /// marks a new-game launch.
    /// </summary>
    public void RestartCurrentLevelNow()
    {
        RemoveOccluder();
        if (Controls.Instance != null)
        {
            if (Application.loadedLevel == 1)
            {
                SetIsLaunchingNewGame(true);
            }
            Controls.Instance.ReloadLevel();
        }
    }

    public void LoadLastCheckpointNow()
    {
        RemoveOccluder();
        if (Controls.Instance != null)
        {
            Controls.Instance.ReloadLevelWithLastCheckPoint();
        }
    }

    /// <summary>
    /// Picks the loader for the chapter; 1 and any value outside 2 to 5 load chapter one. The
    /// loader runs once the loading screen has faded in.
    /// </summary>
    private void ReplayChapter(int _chapterToReplay)
    {
        UnityEngine.Events.UnityAction onLoadedAction = LoadChapter1NowFromStart;

        if (_chapterToReplay == 2)
        {
            onLoadedAction = LoadChapter2NowFromStart;
        }
        else if (_chapterToReplay == 3)
        {
            onLoadedAction = LoadChapter3NowFromStart;
        }
        else if (_chapterToReplay == 4)
        {
            onLoadedAction = LoadChapter4NowFromStart;
        }
        else if (_chapterToReplay == 5)
        {
            onLoadedAction = LoadChapter5NowFromStart;
        }
        
        SwitchToUIContext(UIContext.LOADING, true, onLoadedAction);
    }
        
    public void BirthYearPressed()
    {}

    /// <summary>
    /// Starts scene 1 with an empty inventory and chapter mode off, the same as a new game. The
    /// other chapter loaders differ only in the items they grant, chapter mode on, and the scene
    /// they load.
    /// </summary>
    private void LoadChapter1NowFromStart()
    {
        PlayerPrefs.SetString("Last_Checkpoint", "Start");
        PlayerPrefs.SetString("Has_BlowTorch", "No");
        PlayerPrefs.SetString("SoulEffectsActive", "No");
        PlayerPrefs.SetString("Has_Gun", "No");
        PlayerPrefs.SetString("Has_JetPack", "No");
        PlayerPrefsExtensions.SetBool("JumpHelpAuthorized", false);
        PlayerPrefs.SetInt("Current_MaxAmmo", 6);

        PlayerPrefs.SetInt("TotalSecsPlayed", 0);
        // i runs from 1 to 5, so TotalSecsPlayed_1 to TotalSecsPlayed_5 are zeroed when present;
        // absent keys are not created.
        for (int i = 1; i < 6; i++)
        {
            if (PlayerPrefs.HasKey("TotalSecsPlayed_" + i.ToString()))
            {
                PlayerPrefs.SetInt("TotalSecsPlayed_" + i.ToString(), 0);
            }
        }
        SetIsInChapterMode(false);
        Application.UnloadLevel(0);
        Resources.UnloadUnusedAssets();

        Application.LoadLevel(1);
    }

    private void LoadChapter2NowFromStart()
    {
        PlayerPrefs.SetString("Last_Checkpoint", "Start");
        PlayerPrefs.SetString("Has_BlowTorch", "No");
        PlayerPrefs.SetString("SoulEffectsActive", "No");
        // Chapter two starts with the gun, 6 ammo and jump help, but no jet pack.
        PlayerPrefs.SetString("Has_Gun", "Yes");
        PlayerPrefs.SetInt("Current_Ammo", 6);
        PlayerPrefs.SetString("Has_JetPack", "No");
        PlayerPrefsExtensions.SetBool("JumpHelpAuthorized", true);
        PlayerPrefs.SetInt("Current_MaxAmmo", 6);

        PlayerPrefs.SetInt("TotalSecsPlayed", 0);
        for (int i = 1; i < 6; i++)
        {
            if (PlayerPrefs.HasKey("TotalSecsPlayed_" + i.ToString()))
            {
                PlayerPrefs.SetInt("TotalSecsPlayed_" + i.ToString(), 0);
            }
        }
        SetIsInChapterMode(true);
        Application.UnloadLevel(0);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel(2);
    }

    private void LoadChapter3NowFromStart()
    {
        PlayerPrefs.SetString("Last_Checkpoint", "Start");
        PlayerPrefs.SetString("Has_BlowTorch", "No");
        PlayerPrefs.SetString("SoulEffectsActive", "No");
        PlayerPrefs.SetString("Has_Gun", "Yes");
        PlayerPrefs.SetInt("Current_Ammo", 6);
        // Chapters three and four add the jet pack to chapter two's items.
        PlayerPrefs.SetString("Has_JetPack", "Yes");
        PlayerPrefsExtensions.SetBool("JumpHelpAuthorized", true);
        PlayerPrefs.SetInt("Current_MaxAmmo", 6);
        PlayerPrefs.SetInt("TotalSecsPlayed", 0);
        for (int i = 1; i < 6; i++)
        {
            if (PlayerPrefs.HasKey("TotalSecsPlayed_" + i.ToString()))
            {
                PlayerPrefs.SetInt("TotalSecsPlayed_" + i.ToString(), 0);
            }
        }
        SetIsInChapterMode(true);
        Application.UnloadLevel(0);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel(3);
    }

    private void LoadChapter4NowFromStart()
    {
        PlayerPrefs.SetString("Last_Checkpoint", "Start");
        PlayerPrefs.SetString("Has_BlowTorch", "No");
        PlayerPrefs.SetString("SoulEffectsActive", "No");
        PlayerPrefs.SetString("Has_Gun", "Yes");
        PlayerPrefs.SetInt("Current_Ammo", 6);
        PlayerPrefs.SetString("Has_JetPack", "Yes");
        PlayerPrefsExtensions.SetBool("JumpHelpAuthorized", true);
        PlayerPrefs.SetInt("Current_MaxAmmo", 6);
        PlayerPrefs.SetInt("TotalSecsPlayed", 0);

        for (int i = 1; i < 6; i++)
        {
            if (PlayerPrefs.HasKey("TotalSecsPlayed_" + i.ToString()))
            {
                PlayerPrefs.SetInt("TotalSecsPlayed_" + i.ToString(), 0);
            }
        }
        SetIsInChapterMode(true);
        Application.UnloadLevel(0);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel(4);
    }

    private void LoadChapter5NowFromStart()
    {
        PlayerPrefs.SetString("Last_Checkpoint", "Start");
        PlayerPrefs.SetString("Has_BlowTorch", "No");
        // Chapter five turns soul effects on, keeps the gun, takes the jet pack away and sets no
        // ammo; it is the only chapter loaded by scene name.
        PlayerPrefs.SetString("SoulEffectsActive", "Yes");
        PlayerPrefs.SetString("Has_Gun", "Yes");
        PlayerPrefs.SetString("Has_JetPack", "No");
        PlayerPrefsExtensions.SetBool("JumpHelpAuthorized", true);
        PlayerPrefs.SetInt("TotalSecsPlayed", 0);
        for (int i = 1; i < 6; i++)
        {
            if (PlayerPrefs.HasKey("TotalSecsPlayed_" + i.ToString()))
            {
                PlayerPrefs.SetInt("TotalSecsPlayed_" + i.ToString(), 0);
            }
        }
        SetIsInChapterMode(true);
        Application.UnloadLevel(0);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("Level5");
    }

    /// <summary>
    /// Handles back button pressed.
    /// </summary>
    private void SelectAppropriateBackAction()
    {
        switch (m_uiContext)
        {
            case UIContext.OPTIONS_PAGE:
                if (m_gameState == GameState.MAIN_MENU)
                {

                    SwitchToUIContext(UIContext.MAIN_MENU, true);
                }
                else if (m_gameState == GameState.PAUSE)
                {
                    SwitchToUIContext(UIContext.PAUSE, true);
                    if (Controls.Instance != null)
                    {
                        // Sensitivity is pushed to Controls on leaving options in the pause menu,
                        // so changes apply on resuming.
                        Controls.Instance.UpdateSensitivity();
                    }
                }
                break;
            case UIContext.PAUSE:
                SelectAppropriateResumeAction();
                break;
            case UIContext.MAIN_MENU:
                ExitGame();
                break;
            case UIContext.CHAPTERS:
                SwitchToUIContext(UIContext.MAIN_MENU, true);
                break;
            case UIContext.RECORDINGS_REPLAY:
                if (m_gameState == GameState.MAIN_MENU)
                {
                    SwitchToUIContext(UIContext.MAIN_MENU, true);
                }
                else if (m_gameState == GameState.PAUSE)
                {
                    SwitchToUIContext(UIContext.PAUSE, true);
                }
                break;
            case UIContext.DONATION:
                // A donation page opened during play, outside scene 0 and unpaused, closes
                // straight back to the game and Controls removes its donation interface; otherwise
                // Back returns to the menu it came from.
                if (Application.loadedLevel != 0 && Controls.Instance != null && !Controls.Instance.GetPause())
                {
                    SwitchToUIContext(UIContext.NONE, true);
                    if (Controls.Instance != null)
                    {
                        Controls.Instance.RemoveDonationInterface();
                    }
                }
                else
                {
                    if (GetGameState() == GameState.MAIN_MENU)
                    {
                        SwitchToUIContext(UIContext.MAIN_MENU, true);
                    }
                    else
                    {
                        SwitchToUIContext(UIContext.PAUSE, true);
                    }
                }
                break;
            default:
                Debug.LogWarning("No BACK action defined for context " + m_uiContext.ToString());
                break;
        }
    }

    /// <summary>
    /// The occluder is shown with the pause menu and removed by the restart, checkpoint and resume
    /// paths.
    /// </summary>
    public void ShowOccluder()
    {
        m_occluder.SetActive(true);
    }

    public void RemoveOccluder()
    {
        m_occluder.SetActive(false);
    }

    public void ShowRatingPage()
    {
        // Opens the store page through an external URL.
        Application.OpenURL("market://details?id=com.zalvezo.spacerun");
        // Opening the store page also unlocks the rate achievement, whether or not a rating is left.
        Achievements.rate.Unlock();
    }

    /// <summary>
    /// Debug builds count the game as finished, which unlocks chapters and the bonus button in
    /// ConfigureMenuForMainMenu.
    /// </summary>
    public bool GameFinishedOnce()
    {
        if (m_debug)
        {
            return true;
        }

        return m_gameFinishedAtLeastOnce;
    }

    public void ShowDonationPage()
    {
        // The previous panel is hidden only in the menu scene or while paused; during play nothing
        // menu-related is showing, so the donation page opens directly over the game.
        SwitchToUIContext(UIContext.DONATION, (Application.loadedLevel == 0 || (Controls.Instance != null && Controls.Instance.GetPause())));
    }

    private void SelectAppropriateCancelAction()
    {
        switch (m_uiContext)
        {
            // Closing the birth date popup returns focus to New Game.
            case UIContext.BIRTHDATE_POPUP:
                HidePopup();
                HoverObject(m_newGameButton);
                break;
            case UIContext.GPG_GAMECENTER_POPUP:
                // Declining sign-in is saved, so Start logs in neither now nor on later launches.
                PlayerPrefsExtensions.SetBool("GPG_GameCenter_Accepted", false);
                OptionsController.Instance.OnSignedOut ();
                LoggedIn = false;

                HidePopup();
                SwitchToUIContext(UIContext.MAIN_MENU, false, null);
                break;
        }
    }
    #endregion

    #region Controllers
    /// <summary>
    /// Shared path for InControl attachment and Update's joystick polling. It switches localization
    /// to the controller text set, refreshes in-level strings after 1 s, shows a notification, and
    /// moves to controller mode with a hovered default button when the cursor is visible or a
    /// mobile player was not yet in controller mode.
    /// </summary>
    public static void OnControllerConnected(InputDevice _newDevice)
    {
        controllerConnected = true; 
        m_platformSuffix = "_Mobile_WithController";
        if (!Application.isMobilePlatform)
        {
            m_platformSuffix = "_PC_WithController";
        }

        UICamera.disableController = false;

        if (Application.loadedLevel != 0)
        {
            // Outside scene 0, Controls and InGameUIManager update their prompts; the strings are
            // refreshed after 1 s through Invoke.
            Controls.Instance.Invoke("UpdateStrings", 1.0f);
            Controls.Instance.OnControllerConnected();
            InGameUIManager.Instance.OnControllerConnected();
        }

        InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.ControllerConnected, InGameUIManager.NotificationColor.Blue, 0.0f, 1.8f);

        // Switching to controller mode hides the cursor and clears hover before the flag is set,
        // so the re-hover below can take effect.
        if (Cursor.visible || (Application.isMobilePlatform && !UsingKeyboardOrController))
        {
            ShowCursor(false);
            DeHoverCurrentObject();
            UsingKeyboardOrController = true;
            if (OptionsController.Instance != null)
            {
                OptionsController.Instance.NowUsingKeyboardOrController(true);
            }
            if (Controls.Instance != null)
            {
                Controls.Instance.NowUsingKeyboardOrController(true);
            }
        }

        if (GetInstance() != null)
        {
            if (Application.loadedLevel == 0 || GetInstance().m_uiContext == UIContext.PAUSE || GetInstance().m_uiContext == UIContext.OPTIONS_PAGE)
            {
                if (Application.loadedLevel != 0 && GetInstance().m_uiContext == UIContext.PAUSE)
                {
                    HoverObject(GetInstance().GetDefaultPauseButton());
                }
                else if (Application.loadedLevel == 0 && GetInstance().m_uiContext == UIContext.MAIN_MENU)
                {
                    HoverObject(GetInstance().GetDefaultMainButton());
                }
            }
        }

        // Logs the first joystick name reported by Unity, when it is not empty.
        if (Input.GetJoystickNames().Length > 0 && Input.GetJoystickNames()[0] != string.Empty)
        {
            Debug.Log("Joystick Name: " + Input.GetJoystickNames()[0]);
        }
    }

    /// <summary>
    /// Reverses the attach changes: the suffix goes back to the non-controller text set, in-level
    /// strings refresh at once, and any hover is cleared. UsingKeyboardOrController is left as it
    /// was.
    /// </summary>
    public void OnControllerDisconnected(InputDevice _removedDevice)
    {
        controllerConnected = false;

        Debug.LogWarning("No controller connected!");

        InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.ControllerDisconnected, InGameUIManager.NotificationColor.Blue, 0.0f, 1.8f);

        m_platformSuffix = "_Mobile";
        if (!Application.isMobilePlatform)
        {
            m_platformSuffix = "_PC";
        }

        if (Application.loadedLevel != 0)
        {
            Controls.Instance.UpdateStrings();
            Controls.Instance.OnControllerDisconnected();
            InGameUIManager.Instance.OnControllerDisconnected();
        }


        DeHoverCurrentObject();
    }

    // Update is called once per frame
    void Update()
    {
        // Debug builds log every control of the active device pressed this frame, with its value
        // and target.
        if (m_debug && InputManager.ActiveDevice != null && InputManager.ActiveDevice.Controls != null)
        {
            for (int i = 0; i < InputManager.ActiveDevice.Controls.Length; i++)
            {
                if (InputManager.ActiveDevice.Controls[i] != null && InputManager.ActiveDevice.Controls[i].WasPressed)
                {
                    Debug.Log(InputManager.ActiveDevice.Controls[i].Handle + " was pressed! With value of: " + InputManager.ActiveDevice.Controls[i].Value + " --- Target: " + InputManager.ActiveDevice.Controls[i].Target);
                }
            }
        }

        // Everything below is skipped while the please-wait popup is shown, so pause requests and
        // menu input are ignored during waits.
        if (!PleaseWaitDisplayed)
        {

            // Unity's joystick list is polled alongside InControl's events, and an empty first
            // name counts as no joystick. Gating on controllerConnected means each attach or
            // detach fires once, not every frame.
            if (!controllerConnected && Input.GetJoystickNames().Length > 0 && Input.GetJoystickNames()[0] != string.Empty)
            {
                // Controller has been connected!
                OnControllerConnected(null);
            }
            else if (controllerConnected && (Input.GetJoystickNames().Length == 0 || Input.GetJoystickNames()[0] == string.Empty))
            {
                // Controller has been disconnected!
                OnControllerDisconnected(null);
            }


            // A pause press only counts during play or pause, where it stays set until it is served.
            // Elsewhere it is cleared every frame, so it cannot be queued from menus.
            if (InControlSingleton.playerActions.Pause.WasReleased ||
                m_pauseButtonPressed)
            {
                if (m_gameState == GameState.IN_GAME || m_gameState == GameState.PAUSE)
                {
                    m_pauseRequested = true;
                }
                m_pauseButtonPressed = false;
            }
            else if (m_gameState != GameState.IN_GAME && m_gameState != GameState.PAUSE)
            {
                m_pauseRequested = false;
            }



            // Menu navigation runs in the main menu, the pause menu and during a mini game.
            if (m_gameState == GameState.MAIN_MENU || m_gameState == GameState.PAUSE
                || (Controls.Instance != null && Controls.Instance.inMiniGame))
            {
                // Cancel first leaves a slider or input field being edited; otherwise it sends
                // OnClick to the page's back button, so the action matches a click, or in the
                // pause menu requests a resume through m_pauseRequested.
                if (InControlSingleton.playerActions.Cancel.WasReleased)
                {
                    // Back menu
                    if (UICamera.selectedObject != null && (UICamera.selectedObject.GetComponent<UISlider>() != null || UICamera.selectedObject.GetComponent<UIInput>() != null))
                    {
                        if (UICamera.selectedObject.GetComponent<UISlider>() != null)
                        {
                            // Put out of selection
                            // get current selected object
                            GameObject currentObject = UICamera.selectedObject;
                            // Deselect
                            DeselectCurrentObject();
                            // Hover 
                            if (currentObject != null && currentObject.GetComponent<UIKeyNavigation>() != null)
                            {
                                // Focus moves to the object the slider's key navigation points to
                                // on click, so navigation continues from the slider.
                                HoverObject(currentObject.GetComponent<UIKeyNavigation>().onClick);
                            }

                            // Return to default color
                            currentObject.GetComponent<UISlider>().thumb.GetComponent<UISprite>().color = new Color(0, 1, 1, 1);
                        }
                        else if (UICamera.selectedObject.GetComponent<UIInput>() != null)
                        {
                            DeselectCurrentObject();
                        }
                    }
                    else if (m_uiContext == UIContext.OPTIONS_PAGE)
                    {
                        DeselectCurrentObject();
                        OptionsController.Instance.m_backButton.gameObject.SendMessage("OnClick");
                    }
                    else if (m_uiContext == UIContext.BIRTHDATE_POPUP)
                    {
                        DeselectCurrentObject();
                        m_popupController.GetButton(ButtonController.Type.CANCEL).SendMessage("OnClick");
                        HoverObject(m_newGameButton);
                    }
                    else if (m_uiContext == UIContext.GPG_GAMECENTER_POPUP)
                    {
                        DeselectCurrentObject();
                        m_popupController.GetButton(ButtonController.Type.CANCEL).SendMessage("OnClick");
                        HoverObject(m_newGameButton);
                    }
                    else if (m_uiContext == UIContext.RECORDINGS_REPLAY)
                    {
                        DeselectCurrentObject();
                        RecordingsPageController.Instance.m_backButton.gameObject.SendMessage("OnClick");

                    }
                    else if (m_uiContext == UIContext.CHAPTERS)
                    {
                        DeselectCurrentObject();
                        m_chaptersBackButton.gameObject.SendMessage("OnClick");

                    }
                    else if (m_uiContext == UIContext.DONATION)
                    {
                        DeselectCurrentObject();
                        DonationsPageController.Instance.m_backButton.gameObject.SendMessage("OnClick");
                    }
                    else if (m_uiContext == UIContext.PAUSE)
                    {
                        DeselectCurrentObject();
                        m_pauseRequested = true;
                    }
                }
                else if (InControlSingleton.playerActions.TabLeft.WasPressed)
                {
                    if (m_uiContext == UIContext.OPTIONS_PAGE)
                    {
                        DeselectCurrentObject();
                        OptionsController.Instance.MoveToLeftTab();
                    }
                    else if (m_uiContext == UIContext.RECORDINGS_REPLAY)
                    {
                        DeselectCurrentObject();
                        RecordingsPageController.Instance.MoveToLeftTab();
                    }
                }
                else if (InControlSingleton.playerActions.TabRight.WasPressed)
                {
                    if (m_uiContext == UIContext.OPTIONS_PAGE)
                    {
                        DeselectCurrentObject();
                        OptionsController.Instance.MoveToRightTab();
                    }
                    else if (m_uiContext == UIContext.RECORDINGS_REPLAY)
                    {
                        DeselectCurrentObject();
                        RecordingsPageController.Instance.MoveToRightTab();
                    }
                }

                // Any button, stick or action release while in pointer mode switches to keyboard
                // or controller mode and hovers the default button of the current page.
                if (InputManager.ActiveDevice.AnyButton.WasReleased ||
                    InControlSingleton.playerActions.Move.WasReleased ||
                    InControlSingleton.playerActions.Submit.WasReleased ||
                    InControlSingleton.playerActions.Cancel.WasReleased ||
                    InControlSingleton.playerActions.Pause.WasReleased ||
                    InControlSingleton.playerActions.Interact.WasReleased)
                {
                    if (m_gameState == GameState.PAUSE
                        || m_gameState == GameState.MAIN_MENU
                        || GetUIContext() == UIContext.DONATION
                        || (m_gameState == GameState.NONE && Controls.Instance != null && !Controls.Instance.inMiniGame))
                    {
                        // The switch happens only from pointer mode: a visible cursor without
                        // controller mode, or a mobile player not yet in controller mode.
                        if ((Cursor.visible && !UsingKeyboardOrController) || (Application.isMobilePlatform && !UsingKeyboardOrController))
                        {
                            if (DebugMode)
                            {
                                Debug.Log("Now Using Keyboard or Controller!");
                            }

                            // Switch to controller
                            ShowCursor(false);
                            DeHoverCurrentObject();
                            UsingKeyboardOrController = true;
                            OptionsController.Instance.NowUsingKeyboardOrController(true);
                            if (Controls.Instance != null)
                            {
                                Controls.Instance.NowUsingKeyboardOrController(true);
                            }

                            if (GetUIContext() == UIContext.MAIN_MENU)
                            {
                                HoverObject(GetDefaultMainButton());
                            }
                            else if (GetUIContext() == UIContext.PAUSE)
                            {
                                HoverObject(GetDefaultPauseButton());
                            }
                            else if (GetUIContext() == UIContext.OPTIONS_PAGE)
                            {
                                HoverObject(OptionsController.Instance.GetDefaultButton());
                            }
                            else if (GetUIContext() == UIContext.RECORDINGS_REPLAY)
                            {
                                HoverObject(RecordingsPageController.Instance.GetDefaultButton());
                            }
                            else if (GetUIContext() == UIContext.CHAPTERS)
                            {
                                HoverObject(m_chaptersHolder.transform.FindChild("ScrollPanel/Buttons").GetChild(0).gameObject);
                            }
                            else if (GetUIContext() == UIContext.DONATION)
                            {
                                HoverObject(DonationsPageController.Instance.GetDefaultButton());
                            }
                            else if (GetUIContext() == UIContext.GPG_GAMECENTER_POPUP)
                            {
                                HoverObject(m_popupController.GetButton(ButtonController.Type.OK));
                            }

                        }
                    }
                }

                // A selected slider follows the stick's horizontal sign at 0.7 units per unscaled
                // second, whatever the stick's magnitude; holding right for 0.5 s adds 0.35.
                GameObject selectedObject = UICamera.selectedObject;

                if (selectedObject != null)
                {
                    UISlider sliderComponent = selectedObject.GetComponent<UISlider>();

                    if (sliderComponent != null)
                    {
                        float tempSpeedValue = 0.0f;
                        if (InControlSingleton.playerActions.Move.Value.x < 0)
                        {
                            tempSpeedValue = -0.7f;
                        }
                        else if (InControlSingleton.playerActions.Move.Value.x > 0)
                        {
                            tempSpeedValue = 0.7f;
                        }
                        sliderComponent.value += tempSpeedValue * Time.unscaledDeltaTime;
                    }
                }

                // Mouse movement, a click or a touch while any menu is up switches back to pointer
                // mode, clearing hover and selection. The cursor is shown on desktop only.
                if (InControlSingleton.playerActions.MouseOnly.Value != Vector2.zero ||
                    InControlSingleton.playerActions.LeftClick.WasPressed ||
                    InControlSingleton.playerActions.RightClick.WasPressed ||
                    Application.isMobilePlatform && Input.touchCount > 0)
                {
                    if (GetUIContext() != UIContext.NONE)
                    {
                        if (!Cursor.visible || (Application.isMobilePlatform && Input.touchCount > 0))
                        {
                            DeHoverCurrentObject();
                            DeselectCurrentObject();

                            UsingKeyboardOrController = false;
                            OptionsController.Instance.NowUsingKeyboardOrController(false);
                            if (Controls.Instance != null)
                            {
                                Controls.Instance.NowUsingKeyboardOrController(false);
                            }

                            DeselectCurrentObject();

                            if (!Application.isMobilePlatform)
                            {
                                ShowCursor(true);
                            }
                        }
                    }
                }
            }

            // A pause request during play is served only when no switch is running; while busy it
            // stays set and is served once the transition ends.
            if (m_gameState == GameState.IN_GAME)
            {
                if (m_pauseRequested && !m_busy && m_uiContext != UIContext.DONATION)
                {
                    m_pauseRequested = false;

                    SetGameState(GameState.PAUSE);
                    SwitchToUIContext(UIContext.PAUSE, true);
                    if (Controls.Instance != null)
                    {
                        Controls.Instance.SetPause(true);
                    }
                }
                else if (m_pauseRequested && !m_busy && m_uiContext == UIContext.DONATION)
                {
                    m_pauseRequested = false;
                    DonationsPageController.Instance.m_backButton.gameObject.SendMessage("OnClick");
                }
            }
            else if (m_gameState == GameState.PAUSE)
            {
                // In the pause state both flags are cleared once no switch is running, but the
                // game unpauses only from the pause menu or a page opened from it; elsewhere the
                // request is dropped.
                if (m_pauseRequested || m_resumeFromPausePressed)
                {
                    if (!m_busy)
                    {
                        m_pauseRequested = false;
                        m_resumeFromPausePressed = false;

                        if (m_uiContext == UIContext.PAUSE
                            || (GetGameState() == GameState.PAUSE
                                && (m_uiContext == UIContext.OPTIONS_PAGE
                                    || m_uiContext == UIContext.RECORDINGS_REPLAY)))
                        {
                            // RemoveOccluder is the callback, so the occluder disappears only
                            // after the pause panel has slid out.
                            SwitchToUIContext(UIContext.NONE, true, RemoveOccluder);
                            SetGameState(GameState.IN_GAME);
                            if (Controls.Instance != null)
                            {
                                Controls.Instance.SetPause(false);
                            }
                        }
                    }
                }
            }
        }
	}

    public static void PressSelectedButton()
    {
    }

    public void DeselectCurrentObjectFromInstance()
    {
        DeselectCurrentObject();
    }

    public static void ReleaseOnSelectedButton()
    {
    }

    /// <summary>
    /// Setting both flags lets the press survive Update's check, which clears m_pauseRequested
    /// outside play unless a press is pending.
    /// </summary>
    public void PauseButtonPressed()
    {
        m_pauseRequested = true;
        m_pauseButtonPressed = true;
    }
    #endregion
    #region Accept/Cancel Selected Functions

    /// <summary>
    /// Selects the appropriate yes action.
    /// </summary>
    private void SelectAppropriateYesAction()
    {
        switch (m_uiContext)
        {
            case UIContext.GPG_GAMECENTER_POPUP:
                PlayerPrefsExtensions.SetBool("GPG_GameCenter_Accepted", true);
                HidePopup();
                Login ();

                SwitchToUIContext(UIContext.MAIN_MENU, false, null);
                break;
            default:
                Debug.LogWarning("No YES action for context " + m_uiContext.ToString());
                break;
        }
    }

    /// <summary>
    /// Selects the appropriate no action.
    /// </summary>
    private void SelectAppropriateNoAction()
    {
        // A No on the sign-in popup is handled like Cancel; the birth date popup ignores No.
        switch (m_uiContext)
        {
            case UIContext.BIRTHDATE_POPUP:
                break;
            case UIContext.GPG_GAMECENTER_POPUP:
                PlayerPrefsExtensions.SetBool("GPG_GameCenter_Accepted", false);
                OptionsController.Instance.OnSignedOut ();
                LoggedIn = false;

                HidePopup();
                SwitchToUIContext(UIContext.MAIN_MENU, false, null);
                break;
            default:
                Debug.LogWarning("No NO action for context " + m_uiContext.ToString());
                break;
        }
    }

    /// <summary>
    /// Selects the appropriate ok action.
    /// </summary>
    private void SelectAppropriateOKAction()
    {
        // OK on the birth date popup saves year, month and day as strings from the popup's input
        // fields, then loads behind the loading screen. A new game is launched when there is no
        // save or New Game was asked for; otherwise the saved level resumes.
        switch (m_uiContext)
        {
            case UIContext.BIRTHDATE_POPUP:
                PlayerPrefs.SetString("Player_Birth_Year", m_popupController.m_specificElements.transform.FindChild("BirthdayPopup/Input/Year").GetComponent<UIInput>().value);
                PlayerPrefs.SetString("Player_Birth_Month", m_popupController.m_specificElements.transform.FindChild("BirthdayPopup/Input/Month").GetComponent<UIInput>().value);
                PlayerPrefs.SetString("Player_Birth_Day", m_popupController.m_specificElements.transform.FindChild("BirthdayPopup/Input/Day").GetComponent<UIInput>().value);

                HidePopup();
                UnityEngine.Events.UnityAction callOnLoaded = LoadLevelToResume;

                if (!HasGameToResume() || m_newGameRequested)
                {
                    callOnLoaded = LaunchNewGameNow;
                }

                SwitchToUIContext(UIContext.LOADING, true, callOnLoaded);

                break;
            case UIContext.GPG_GAMECENTER_POPUP:
                PlayerPrefsExtensions.SetBool("GPG_GameCenter_Accepted", true);
                HidePopup();
                Login ();
                SwitchToUIContext(UIContext.MAIN_MENU, false, null);
                break;
            default:
                Debug.LogWarning("No OK action for context " + m_uiContext.ToString());
                break;
        }
    }

    /// <summary>
    /// Sign-in is skipped while the expansion file is missing. Each call removes the handlers
    /// before adding them, so repeated logins call the callbacks once; OnDestroy removes them.
    /// </summary>
    public void Login ()
    {
        if (DebugMode)
        {
            Debug.Log ("Login!");
        }

        // Sign-in is set to non-guest before the provider initializes.
        GooglePlayGamesCloudProvider.IsGuestUserDefault = false;
        if (!OBB_Missing)
        {
			// Handlers are bound to the controller from GetInstance, not to this object, so they
			// reach the live controller even when Login is called on another instance.
			Cloud.Provider.OnInitializeComplete -= GetInstance ().CloudOnceInitializeComplete;
			Cloud.Provider.OnSignInFailed -= GetInstance ().CloudOnceSignedInFailed;
			Cloud.Provider.OnSignedIn -= GetInstance ().CloudOnceSignedInSuccess;
			Cloud.Provider.OnInitializeComplete += GetInstance ().CloudOnceInitializeComplete;
			Cloud.Provider.OnSignInFailed += GetInstance ().CloudOnceSignedInFailed;
			Cloud.Provider.OnSignedIn += GetInstance ().CloudOnceSignedInSuccess;
			GetInstance ().m_signInHandlersAdded = true;
			Cloud.Provider.Initialize (false);
		}
	}

    /// <summary>
    /// Provider callback: marks the player logged in and lets the options page show it.
    /// </summary>
    public void CloudOnceSignedInSuccess ()
    {
        if (DebugMode)
        {
            Debug.Log("CloudOnce Signed in Success!!");
        }
        LoggedIn = true;

        OptionsController.Instance.OnSignedIn();
    }

    public void CloudOnceInitializeComplete()
    {
        if (DebugMode)
        {
            Debug.Log("CloudOnce Intialization Complete!!");
        }
    }

    /// <summary>
    /// Provider callback: a failed sign-in leaves the player logged out and the options page
    /// showing the signed-out state.
    /// </summary>
    public void CloudOnceSignedInFailed()
    {
        Debug.LogWarning("CloudOnce Signed in FAIL!!");
        LoggedIn = false;
        OptionsController.Instance.OnSignedOut();
    }

    public void CloudOnceInitializeFail()
    {
        Debug.LogWarning("CloudOnce Intialization FAIL!!");
    }

    /// <summary>
    /// Selects the appropriate new game action.
    /// </summary>
    private void SelectAppropriateNewGameAction()
    {
        // The flag makes a later birth date confirmation start a new game instead of resuming.
        m_newGameRequested = true;
        SwitchToUIContext(UIContext.LOADING, true, LaunchNewGameNow);
    }

    private void DisplayBirthdatePopup()
    {
        SwitchToUIContext(UIContext.BIRTHDATE_POPUP, false);
    }

    public void DisplayGPGPopup()
    {
        SwitchToUIContext(UIContext.GPG_GAMECENTER_POPUP, false);
    }

    /// <summary>
    /// Closes the popup and swaps the contexts back, so the context under the popup becomes current
    /// again; after MAIN_MENU then the sign-in popup, m_uiContext is MAIN_MENU and
    /// m_previousContext is GPG_GAMECENTER_POPUP.
    /// </summary>
    public void HidePopup()
    {
        m_popupController.Hide();
        RevertToPreviousContext();
    }

    /// <summary>
    /// A swap rather than a plain restore, so calling it twice returns to where it started.
    /// </summary>
    public void RevertToPreviousContext()
    {
        UIContext temp = m_uiContext;
        m_uiContext = m_previousContext;
        m_previousContext = temp;
    }

    #endregion

    #region UI Switching Functions

    /// <summary>
    /// Static so static helpers and the other controllers can read sign-in and input mode without
    /// an instance.
    /// </summary>
    public static bool LoggedIn;
    /// <summary>
    /// True while keyboard or controller navigation is in use; HoverObject draws hover only in this
    /// mode, and pointer input in Update clears it.
    /// </summary>
    public static bool UsingKeyboardOrController;
    /// <summary>
    /// Tracks whether a controller counts as attached; Update compares it with Unity's joystick
    /// list to detect changes.
    /// </summary>
    public static bool controllerConnected;

    private UIContext m_uiContext;
    private UIContext m_previousContext;
    private GameState m_gameState;
    private bool m_comingFromGame;
    public Camera menuCamera;
    public UICamera m_uiCamera;

    /// <summary>
    /// Handles of the last started routines. Only the music reduction handle is used to stop its
    /// routine again.
    /// </summary>
    private IEnumerator m_switchToContextRoutine;
    private IEnumerator m_hideContextRoutine;
    private IEnumerator m_musicReductionRoutine;
    /// <summary>
    /// Volume the music returns to after a reduction; taken in Initialize and again in Start.
    /// </summary>
    private float m_previousMenuMusicVolume;

    public PopupController m_popupController;

    /// <summary>
    /// Each page's root. These holders slide with a TweenPosition, except the loading holder, which
    /// fades with a TweenAlpha; the switch and hide routines drive both.
    /// </summary>
    public GameObject m_mainHolder;
    public GameObject m_optionsHolder;
    public GameObject m_chaptersHolder;
    public GameObject m_loadingHolder;
    public GameObject m_donateHolder;

    public GameObject m_chaptersButton;
    public GameObject m_rateButton;
    public GameObject m_donationButton;
    public GameObject m_recordingsHolder;

    public GameObject m_resumeButton;
    public GameObject m_newGameButton;
    public GameObject m_lastCheckpointButton;
    public GameObject m_restartLevelButton;
    public GameObject m_optionsButton;
    public GameObject m_leaderboardsButton;
    public GameObject m_recordingsButton;
    public GameObject m_achievementsButton;
    public GameObject m_largeButtonsHolder;
    public GameObject m_birthDateButton;
    /// <summary>
    /// Backdrop shown with the pause menu and removed on restart, checkpoint load and resume.
    /// </summary>
    public GameObject m_occluder;
    public GameObject m_bonusButton;

    public Texture2D wallpaperTexture;
    public Texture2D wallpaperTexture2;

    private bool m_isLaunchingNewGame;
    private bool m_gameFinishedAtLeastOnce;
    private bool m_hasGameToResume;

    /// <summary>
    /// Set by SwitchToUIContext and cleared at the end of SwitchToContextRoutine; while true,
    /// further switches and pause or resume requests are held off.
    /// </summary>
    private bool m_busy;


    /// <summary>
    /// Switches to a new UI context
    /// </summary>
    /// <param name="_newUIContext">The new UI context</param>
    /// <param name="_hidePrevious">Boolean to hide the current context</param>
    public void SwitchToUIContext(UIContext _newUIContext, bool _hidePrevious)
    {
        SwitchToUIContext(_newUIContext, _hidePrevious, null);
    }

    /// <summary>
    /// Requests made while a switch is running are dropped, along with their callbacks; pressing
    /// Options during a 0.4 s slide does nothing.
    /// </summary>
    public void SwitchToUIContext(UIContext _newUIContext, bool _hidePrevious, UnityEngine.Events.UnityAction _callOnSwitched)
    {
        if (!m_busy)
        {
            m_busy = true;
            m_switchToContextRoutine = SwitchToContextRoutine(_newUIContext, _hidePrevious, _callOnSwitched);
            StartCoroutine(m_switchToContextRoutine);
        }
    }

    /// <summary>
    /// Chooses pause-menu focus from the page just left: resume when coming from the game,
    /// otherwise the button that opened the page. Any other previous context returns null, so
    /// nothing is hovered.
    /// </summary>
    public GameObject GetDefaultPauseButton()
    {
        GameObject defaultButton = null;

        if (m_previousContext == UIContext.NONE)
        {
            defaultButton = m_resumeButton;
        }
        else if (m_previousContext == UIContext.OPTIONS_PAGE)
        {
            defaultButton = m_optionsButton;
        }
        else if (m_previousContext == UIContext.CHAPTERS)
        {
            defaultButton = m_chaptersButton;
        }
        else if (m_previousContext == UIContext.RECORDINGS_REPLAY)
        {
            defaultButton = m_recordingsButton;
        }

        return defaultButton;
    }

    /// <summary>
    /// Shows and hides the main-menu buttons from the save state, then wires explicit key
    /// navigation for each combination of resume and finished game. Bonus visibility is set before
    /// any onRight target that reads m_bonusButton.activeSelf.
    /// </summary>
    private void ConfigureMenuForMainMenu()
    {
        if (GameFinishedOnce())
        {
            m_chaptersButton.SetActive(true);
        }
        else
        {
            m_chaptersButton.SetActive(false);
        }

        if (HasGameToResume())
        {
            m_resumeButton.gameObject.SetActive(true);
            m_resumeButton.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            m_resumeButton.GetComponent<UIButton>().isEnabled = false;
            m_resumeButton.gameObject.SetActive(false);
        }

        // The bonus button appears after a recorded donation, after finishing the game on any
        // platform but Android, or in debug builds.
        if ((PlayerPrefs.HasKey("Has_Donated") && PlayerPrefs.GetInt("Has_Donated") == 1) || ((Application.platform != RuntimePlatform.Android && GameFinishedOnce()) || m_debug))
        {
            DisplayBonusButton(true);
        }
        else
        {
            DisplayBonusButton(false);
        }

        // Explicit constraint makes NGUI follow the onUp, onDown, onLeft and onRight links set
        // below instead of searching for the nearest button.
        m_resumeButton.GetComponent<UIKeyNavigation>().constraint = UIKeyNavigation.Constraint.Explicit;
        m_chaptersButton.GetComponent<UIKeyNavigation>().constraint = UIKeyNavigation.Constraint.Explicit;
        m_newGameButton.GetComponent<UIKeyNavigation>().constraint = UIKeyNavigation.Constraint.Explicit;

        m_optionsButton.GetComponent<UIKeyNavigation>().onUp = m_newGameButton;

        m_newGameButton.GetComponent<UIKeyNavigation>().onDown = m_optionsButton;

        // With a save and a finished game, the column runs resume, chapters, new game; with a save
        // only, it runs resume, new game; without a save, chapters or new game takes the first
        // slot.
        if (HasGameToResume())
        {
            m_resumeButton.GetComponent<UIKeyNavigation>().onDown = GameFinishedOnce() ? m_chaptersButton : m_newGameButton;
            m_resumeButton.GetComponent<UIKeyNavigation>().onRight = GameFinishedOnce() ? m_achievementsButton : m_leaderboardsButton;
            HoverObject(m_resumeButton);

            if (GameFinishedOnce())
            {
                m_newGameButton.GetComponent<UIKeyNavigation>().onUp = m_chaptersButton;
                m_newGameButton.GetComponent<UIKeyNavigation>().onRight = m_bonusButton.activeSelf ? m_bonusButton : m_recordingsButton;

                m_chaptersButton.GetComponent<UIKeyNavigation>().onDown = m_newGameButton;
                m_chaptersButton.GetComponent<UIKeyNavigation>().onRight = m_recordingsButton;
                m_chaptersButton.GetComponent<UIKeyNavigation>().onUp = m_resumeButton;

                m_resumeButton.GetComponent<UIKeyNavigation>().onDown = m_chaptersButton;
                m_resumeButton.GetComponent<UIKeyNavigation>().onRight = m_achievementsButton;
                m_leaderboardsButton.GetComponent<UIKeyNavigation>().onLeft = m_chaptersButton;
                m_achievementsButton.GetComponent<UIKeyNavigation>().onLeft = m_resumeButton;

                m_recordingsButton.GetComponent<UIKeyNavigation>().onLeft = m_chaptersButton;

            }
            else
            {
                m_newGameButton.GetComponent<UIKeyNavigation>().onUp = m_resumeButton;
                m_newGameButton.GetComponent<UIKeyNavigation>().onDown = m_optionsButton;
                m_newGameButton.GetComponent<UIKeyNavigation>().onRight = m_bonusButton.activeSelf ? m_bonusButton : m_recordingsButton;
                m_achievementsButton.GetComponent<UIKeyNavigation>().onLeft = m_resumeButton;
                m_leaderboardsButton.GetComponent<UIKeyNavigation>().onLeft = m_newGameButton;
                m_resumeButton.GetComponent<UIKeyNavigation>().onRight = m_leaderboardsButton;
            }
        }
        else if (GameFinishedOnce())
        {
            
            m_chaptersButton.GetComponent<UIKeyNavigation>().onDown = m_newGameButton;
            m_chaptersButton.GetComponent<UIKeyNavigation>().onRight = m_leaderboardsButton;
            m_newGameButton.GetComponent<UIKeyNavigation>().onUp = m_chaptersButton;
            m_achievementsButton.GetComponent<UIKeyNavigation>().onLeft = m_chaptersButton;
            m_leaderboardsButton.GetComponent<UIKeyNavigation>().onLeft = m_chaptersButton;
            m_recordingsButton.GetComponent<UIKeyNavigation>().onLeft = m_chaptersButton;

            HoverObject(m_chaptersButton);
        }
        else
        {
            m_newGameButton.GetComponent<UIKeyNavigation>().onDown = m_optionsButton;
            m_newGameButton.GetComponent<UIKeyNavigation>().onRight = m_bonusButton.activeSelf ? m_bonusButton : m_recordingsButton;
            m_achievementsButton.GetComponent<UIKeyNavigation>().onLeft = m_newGameButton;
            m_leaderboardsButton.GetComponent<UIKeyNavigation>().onLeft = m_newGameButton;
            HoverObject(m_newGameButton);
        }


        // Restart and checkpoint buttons belong to the pause menu; the rate and donation buttons
        // belong to the main menu.
        m_restartLevelButton.SetActive(false);
        m_lastCheckpointButton.SetActive(false);

        m_rateButton.gameObject.SetActive(true);
        m_donationButton.gameObject.SetActive(true);

        m_bonusButton.GetComponent<UIKeyNavigation>().onLeft = m_newGameButton;
        m_optionsButton.GetComponent<UIKeyNavigation>().onDown = m_rateButton;

        m_optionsButton.GetComponent<UIKeyNavigation>().onRight = m_bonusButton.activeSelf ? m_bonusButton : m_recordingsButton;

        // The table is repositioned after the visibility changes so the visible buttons are laid
        // out without gaps.
        m_largeButtonsHolder.GetComponent<UITable>().Reposition();
    }

    /// <summary>
    /// Turns the shared holder into the pause menu. Scene 7 has no restart or checkpoint buttons,
    /// and resume's down link skips to options when the checkpoint button is hidden.
    /// </summary>
    private void ConfigureMenuForPause()
    {
        m_chaptersButton.SetActive(false);

        m_newGameButton.SetActive(false);

        if (Application.loadedLevel != 7)
        {
            m_lastCheckpointButton.SetActive(true);
            m_restartLevelButton.SetActive(true);
        }
        else
        {
            m_lastCheckpointButton.SetActive(false);
            m_restartLevelButton.SetActive(false);
        }

        m_resumeButton.SetActive(true);
        m_resumeButton.GetComponent<UIButton>().isEnabled = true;

        m_resumeButton.GetComponent<UIKeyNavigation>().onDown = m_lastCheckpointButton.activeSelf ? m_lastCheckpointButton : m_optionsButton;

        m_largeButtonsHolder.GetComponent<UITable>().Reposition();
    }
	#endregion

    #region Object Hover and Select Functions
    /// <summary>
    /// Clears the current hover first, so at most one object is hovered. A new hover is drawn only
    /// in keyboard or controller mode, and on mobile only with a controller attached; otherwise
    /// this just clears hover.
    /// </summary>
    public static void HoverObject(GameObject _gameObject)
    {
        DeHoverCurrentObject();

        if ((UsingKeyboardOrController && !Application.isMobilePlatform) || (Application.isMobilePlatform && controllerConnected && UsingKeyboardOrController))
        {
            if (_gameObject != null)
            {
                UIButton buttonComponent = _gameObject.GetComponent<UIButton>();
                UICamera.hoveredObject = _gameObject;

                if (buttonComponent != null)
                {
                    buttonComponent.SetState(UIButtonColor.State.Hover, true);
                }

                UIButtonColor buttonColorComponent = _gameObject.GetComponent<UIButtonColor>();
                if (buttonColorComponent != null)
                {
                    buttonColorComponent.SetState(UIButtonColor.State.Hover, true);
                }

                // OnHover is sent with DontRequireReceiver, so objects with no handler are not an
                // error.
                _gameObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);

            }
        }
    }



    /// <summary>
    /// Selecting a slider turns its thumb green so the player can see it is being edited with the
    /// stick.
    /// </summary>
    public static void SelectObject(GameObject newSelectedObject)
    {
        DeselectCurrentObject();

        UICamera.selectedObject = newSelectedObject;
        newSelectedObject.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);

        if (newSelectedObject.GetComponent<UISlider>() != null)
        {
            newSelectedObject.GetComponent<UISlider>().thumb.GetComponent<UISprite>().color = new Color(0, 1.0f, 0.5f, 1);
        }
    }

    /// <summary>
    /// Sends OnSelect false to the selected object, puts a slider thumb back to cyan and clears
    /// NGUI's selection, even when nothing was selected.
    /// </summary>
    public static void DeselectCurrentObject()
    {
        GameObject currentObject = UICamera.selectedObject;

        if (currentObject != null)
        {
            currentObject.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);

            if (currentObject.GetComponent<UISlider>() != null)
            {
                currentObject.GetComponent<UISlider>().thumb.GetComponent<UISprite>().color = new Color(0, 1.0f, 1.0f, 1);
            }
        }
        UICamera.selectedObject = null;
    }



    /// <summary>
    /// Returns the hovered button to Normal, or Disabled when it cannot be clicked, before clearing
    /// NGUI's hover.
    /// </summary>
    public static void DeHoverCurrentObject()
    {
        GameObject currentObject = UICamera.hoveredObject;

        if (currentObject != null)
        {
            UIButton buttonComponent = currentObject.GetComponent<UIButton>();

            if (buttonComponent != null)
            {
                buttonComponent.SetState(buttonComponent.isEnabled ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
            }

            UIButtonColor buttonColorComponent = currentObject.GetComponent<UIButtonColor>();
            if (buttonColorComponent != null)
            {
                buttonColorComponent.SetState(buttonColorComponent.isEnabled ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
            }

            currentObject.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
        }

        UICamera.hoveredObject = null;
    }
    #endregion

    /// <summary>
    /// Later checks take priority: New Game, then Resume when a save exists, then Options after
    /// leaving options or Resume while paused, then Chapters or Recordings after leaving those
    /// pages. Coming back from CHAPTERS with a save focuses the chapters button.
    /// </summary>
    public GameObject GetDefaultMainButton()
    {
        GameObject defaultButton = m_newGameButton;
        if (HasGameToResume())
        {
            defaultButton = m_resumeButton;
        }

        if (m_previousContext == UIContext.OPTIONS_PAGE)
        {
            defaultButton = m_optionsButton;
        }
        else if (m_gameState == GameState.PAUSE)
        { 
                defaultButton = m_resumeButton;
        }

        if (m_previousContext == UIContext.CHAPTERS)
        {
            defaultButton = m_chaptersButton;
        }
        else if (m_previousContext == UIContext.RECORDINGS_REPLAY)
        {
            defaultButton = m_recordingsButton;
        }

        return defaultButton;
    }

    /// <summary>
    /// Hides the current UI context
    /// </summary>
    /// <param name="_contextToHide">UI Context.</param>
    public void HideUIContext(UIContext _contextToHide)
    {
        m_hideContextRoutine = HideContextRoutine(_contextToHide);
        StartCoroutine(m_hideContextRoutine);
    }



    /// <summary>
    /// Shows or hides options
    /// </summary>
    /// <param name="_newOptionsState">Boolean indicating if options should be displayed or not</param>
    public void DisplayOptions(bool _newOptionsState)
    {
        if (_newOptionsState)
        {
            SwitchToUIContext(UIContext.OPTIONS_PAGE, true);
        }
        else
        {
            if (m_gameState == GameState.MAIN_MENU)
            {
                SwitchToUIContext(UIContext.MAIN_MENU, true);
            }

            if (m_gameState == GameState.PAUSE)
            {
                SwitchToUIContext(UIContext.PAUSE, true);
            }
        }
    }

    /// <summary>
    /// Handles exit button pressed
    /// </summary>
    private void SelectAppropriateExitAction()
    {
        if (m_gameState == GameState.MAIN_MENU)
        {
            ExitGame();
        }
        else if (m_gameState == GameState.PAUSE)
        {
            ReturnToMainMenu();
        }
    }

    public void ReturnToMainMenu()
    { 
        StartCoroutine("ReturnToMainMenuRoutine");
    }

    /// <summary>
    /// Guarded by m_gameIsQuitting so repeated requests start a single quit routine.
    /// </summary>
    public void ExitGame()
    {
        if (!m_gameIsQuitting)
        {
            m_gameIsQuitting = true;
            StartCoroutine("ExitGameRoutine");
        }
    }

    private IEnumerator ExitGameRoutine()
    {
        HideUIContext(UIContext.MAIN_MENU);
        // The 0.4 s wait matches the main menu's slide-out before the application quits.
        yield return new WaitForSeconds(0.4f);

        Application.Quit();
    }

    public void SaveWallpaperToGallery()
    {
        Application.OpenURL ("https://links.example/wallpaper1");
	}

	public void SaveWallpaper2ToGallery()
	{
		Application.OpenURL ("https://links.example/wallpaper2");
	}

	private void OnImageSaved(GallerySaveResult result) 
	{

	}
	
    /// <summary>
    /// Hides the pause menu and waits for the slide-out in real time, then unpauses and destroys
    /// this controller before loading the Menu scene. Destroy takes effect at the end of the frame,
    /// so the rest of this routine still runs.
    /// </summary>
    private IEnumerator ReturnToMainMenuRoutine()
    {
        InGameUIManager.Instance.StopPlayingCurrentDialog();
        ComingFromMenu = true;
        HideUIContext(UIContext.PAUSE);
        float waitTime = m_mainHolder.GetComponent<TweenPosition>().duration;

        while (waitTime > 0)
        {
            waitTime -= RealTime.deltaTime;
            yield return null;
        }

        SetIsComingFromGame(true);
        if (Controls.Instance != null)
        {
            Controls.Instance.SetPause(false);
        }

        Destroy(gameObject);
        ShowCursor(true);
        // The current level and unused assets are released before the Menu scene loads.
        Application.UnloadLevel(Application.loadedLevel);
        Resources.UnloadUnusedAssets();

        Application.LoadLevel("Menu");
        if (Controls.Instance != null)
        {
            Controls.Instance.ShowPauseButton(false);
        }
    }

    /// <summary>
    /// The menu camera's listener is disabled in every other scene and enabled again when scene 0
    /// loads after play, which also resets the game state and shows the main menu.
    /// </summary>
    private void OnLevelWasLoaded(int loadedLevel)
    {
        if (loadedLevel == 0)
        {
            if (IsComingFromGame())
            {
                SetGameState(GameState.MAIN_MENU);
                SwitchToUIContext(UIContext.MAIN_MENU, false, null);
                menuCamera.GetComponent<AudioListener>().enabled = true;
                SetIsComingFromGame(false);
            }
        }
        else
        {
            menuCamera.GetComponent<AudioListener>().enabled = false;
        }
    }

    private void ShowChaptersSelection()
    {
        SwitchToUIContext(UIContext.CHAPTERS, true);
    }

    /// <summary>
    /// From the main menu, Resume loads the save. In the pause menu it raises
    /// m_resumeFromPausePressed, which Update serves, and ends replay mode at once.
    /// </summary>
    private void SelectAppropriateResumeAction()
    {
        if (m_gameState == GameState.MAIN_MENU)
        {
            m_newGameRequested = false;
            LaunchResumeGame();
        }
        else if (m_gameState == GameState.PAUSE && m_uiContext == UIContext.PAUSE)
        {
            m_newGameRequested = false;
            m_resumeFromPausePressed = true;
            InGameUIManager.Instance.StopReplayMode(0f);
        }
    }

    private void ShowPauseMenu(bool _newPauseMenuState)
    {
    }


    private void LaunchResumeGame()
    {
        // The birth date flag is read again before the saved level loads behind the loading
        // screen.
        CheckSaveForBirthdate();
        SwitchToUIContext(UIContext.LOADING, true, LoadLevelToResume);
    }

    #region Mouse Cursor Settings
    /// <summary>
    /// Static, so it works without an instance, but mouse input on the UI camera, a child named
    /// Camera, is toggled only when a controller exists. Mobile builds keep the cursor hidden and
    /// locked whatever state is passed.
    /// </summary>
    public static void ShowCursor(bool state)
    {
        if (GetInstance() != null)
        {
            GetInstance().transform.FindChild("Camera").GetComponent<UICamera>().useMouse = state;
        }
        DeHoverCurrentObject();
        if (state)
        {
            Cursor.lockState = CursorLockMode.None;
        }
        else
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
        Cursor.visible = state;

        if (Application.isMobilePlatform)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }
    #endregion

    #region Birth Year Functions
    /// <summary>
    /// Reads PlayerPrefs again, so a value saved since startup counts.
    /// </summary>
    private bool HasBirthdate()
    {
        CheckSaveForBirthdate();

        return m_hasBirthDateValue;
    }
    #endregion

    /// <summary>
    /// Loads the build index CheckSaveForResume read at Initialize, after releasing the menu scene.
    /// </summary>
    private void LoadLevelToResume()
    {
        Application.UnloadLevel(0);
        Resources.UnloadUnusedAssets();

        Application.LoadLevel(GetLevelToResume());
    }

    private int GetLevelToResume()
    {
        return m_levelToResume;
    }

    /// <summary>
    /// Resets saved progress for a fresh start: inventory, checkpoint, level 1, play times and help
    /// flags. It then loads build index 1 with chapter mode off and mutes the menu camera's
    /// listener.
    /// </summary>
    public void LaunchNewGameNow()
    {
        PlayerPrefsExtensions.SetBool("JumpHelpAuthorized", false);
        PlayerPrefs.SetString("SoulEffectsActive", "No");
        PlayerPrefs.SetString("Last_Checkpoint", "Start");
        PlayerPrefs.SetInt("Current_Level", 1);
        PlayerPrefs.SetString("Has_Gun", "No");
        PlayerPrefs.SetString("Has_JetPack", "No");
        PlayerPrefs.SetString("Has_BlowTorch", "No");
        PlayerPrefs.SetString("NewGame", "Yes");


        for (int i = 1; i < 6; i++)
        {
            if (PlayerPrefs.HasKey("TotalSecsPlayed_" + i.ToString()))
            {
                PlayerPrefs.SetInt("TotalSecsPlayed_" + i.ToString(), 0);
            }
        }
        PlayerPrefs.SetInt("TotalSecsPlayed", 0);

        PlayerPrefs.DeleteKey("JumpHelpActive");

        // Each recording key is set and then deleted, so it ends up absent.
        PlayerPrefs.SetInt("Recording1PickedUp", 0);
        PlayerPrefs.DeleteKey("Recording1PickedUp");
        PlayerPrefs.SetInt("Recording2PickedUp", 0);
        PlayerPrefs.DeleteKey("Recording2PickedUp");

        m_isLaunchingNewGame = true;
        // Marked as coming from the game, so OnLevelWasLoaded shows the main menu on the next load
        // of scene 0.
        m_comingFromGame = true;
        SetIsInChapterMode(false);

        Application.UnloadLevel(0);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel(1);

        menuCamera.GetComponent<AudioListener>().enabled = false;
    }

    private void SetPlayerPrefsForNewGame()
    {
        PlayerPrefs.SetString("SoulEffectsActive", "No");
        PlayerPrefs.SetString("Last_Checkpoint", "Start");
        PlayerPrefs.SetInt("Current_Level", 1);
        PlayerPrefs.SetString("Has_Gun", "No");
        PlayerPrefs.SetString("Has_JetPack", "No");
        PlayerPrefs.SetString("Current_Sound", GetSoundValue());
        PlayerPrefs.SetFloat("Volume", GetCurrentVolume());
        PlayerPrefs.SetString("NewGame", "Yes");
        PlayerPrefs.SetInt("TotalSecsPlayed", 0);

        PlayerPrefs.DeleteKey("JumpHelpActive");

        PlayerPrefs.SetInt("Recording1PickedUp", 0);
        PlayerPrefs.DeleteKey("Recording1PickedUp");
        PlayerPrefs.SetInt("Recording2PickedUp", 0);
        PlayerPrefs.DeleteKey("Recording2PickedUp");
    }

    private float GetCurrentVolume()
    {
        return 1.0f;
    }

    private string GetSoundValue()
    {
        return "True";
    }
    #region Accessors/Mutators

    public bool IsLaunchingNewGame()
    {
        return m_isLaunchingNewGame;
    }

    public UIContext GetUIContext()
    {
        return m_uiContext;
    }

    public GameState GetGameState()
    {
        return m_gameState;
    }

    public bool IsInGame()
    {
        bool gamePlayed = false;

        if (m_gameState == GameState.IN_GAME)
        {
            gamePlayed = true;
        }

        return gamePlayed;
    }

    public bool IsInMainMenu()
    {
        bool inMainMenu = false;

        if (m_gameState == GameState.MAIN_MENU)
        {
            inMainMenu = true;
        }

        return inMainMenu;
    }

    public bool IsInKinematic()
    {
        bool inKinematic = false;

        if (m_gameState == GameState.KINEMATIC)
        {
            inKinematic = true;
        }

        return inKinematic;
    }

    public bool IsInPauseMenu()
    {
        bool inPauseMenu = false;

        if (m_gameState == GameState.PAUSE)
        {
            inPauseMenu = true;
        }

        return inPauseMenu;
    }

    public void SetIsLaunchingNewGame(bool _newState)
    {
        m_isLaunchingNewGame = _newState;
    }

    public bool IsComingFromGame()
    {
        return m_comingFromGame;
    }

    public void SetIsComingFromGame(bool _newState)
    {
        m_comingFromGame = _newState;
    }

    /// <summary>
    /// Keeps the outgoing state in m_previousGameState before taking the new one.
    /// </summary>
    public void SetGameState(GameState _newGameState)
    {
        m_previousGameState = m_gameState;
        m_gameState = _newGameState;
    }

    /// <summary>
    /// Returns "_Mobile" or "_PC", or the same with "_WithController" added while a controller is
    /// attached.
    /// </summary>
    public static string GetPlatformLocalizationSuffix()
    {
        return m_platformSuffix;
    }

    /// <summary>
    /// Returns the localized text for the "Interaction" key plus the platform suffix, such as
    /// "Interaction_PC". While a controller is attached, it returns the handle of the device's
    /// Action3 control instead.
    /// </summary>
    public string GetInteractionKey()
    {
        string interactionKey = "Interaction" + m_platformSuffix;

        string localizedString = Localization.Get(interactionKey);

        if (activeInputController == null || activeInputController.Name == "None")
        {
            // With no active controller, the device list is scanned and the last device that is
            // not a remote or "None" is taken.
            for (int i = 0; i < InputManager.Devices.Count; i++)
            {
                if (!InputManager.Devices[i].Name.Contains("Remote") && InputManager.Devices[i].Name != "None")
                {
                    activeInputController = InputManager.Devices[i];
                }
            }
        }

        if (controllerConnected && activeInputController != null)
        {
            localizedString = activeInputController.Action3.Handle;
        }
        return localizedString;
    }

    public bool IsInChapterMode()
    {
        return m_inChapterMode;
    }

    /// <summary>
    /// Saved to PlayerPrefs as well, so Start restores chapter mode on the next launch.
    /// </summary>
    public void SetIsInChapterMode(bool _state)
    {
        m_inChapterMode = _state;
        PlayerPrefsExtensions.SetBool("PlayingChapterMode", _state);
    }
    #endregion

    #region Please Wait Popup Variables
    /// <summary>
    /// Non-null while the matching routine runs; the show routine clears its own after one frame
    /// and the hide routine after its fade.
    /// </summary>
    private IEnumerator m_currentPleaseWaitShowRoutine;
    private IEnumerator m_currentPleaseWaitHideRoutine;
    public InputDevice device;
    public GameObject m_pleaseWait;
    #endregion
}

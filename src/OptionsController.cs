/*
 * Runs an options page with game, controls, graphics and other tabs, and keeps each setting in
 * PlayerPrefs. Simple toggles (subtitles, vibration, axis inversion, screenshot mode) are saved as
 * soon as they flip. Quality, shadows, lighting, reflections and resolution are only staged until
 * ApplyQualitySettings pushes them to QualitySettings, a fixed set of materials and the screen,
 * and then saves them. Awake seeds desktop and console defaults, builds a three-entry resolution
 * list from the camera aspect, restores saved values, applies them once and hides the page. Every
 * tab switch re-reads the applied state through InitializeButtons, so staged graphics choices that
 * were never applied are dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// All serialized button, tab-holder and helper references are dereferenced in Awake and
/// InitializeButtons without null checks, so each must be assigned in the scene.
/// </summary>
public class OptionsController : MonoBehaviour
{
    /// <summary>
    /// Candidates the resolution button cycles through. Resolution_Index in PlayerPrefs is a
    /// position in this list, so replacing the list through UpdateAvailableResolutions changes what
    /// a saved index selects.
    /// </summary>
    private List<Resolution> m_availableResolutions;

    /// <summary>
    /// Resolution index picked on the button but not yet applied. ApplyQualitySettings uses and
    /// saves it, and InitializeButtons resets it to m_currentResolutionIndex.
    /// </summary>
    private int m_resolutionIndexToApply;
    private int m_currentQualityLevel;

    public GameObject m_gameTabHolder;
    public GameObject m_controlsTabHolder;
    public GameObject m_otherTabHolder;
    public GameObject m_graphicsTabHolder;

    public ButtonController m_backButton;

    public OptionsButton m_languageButton;
    public OptionsButton m_subtitlesButton;
    public OptionsButton m_vibrationButton;
    public OptionsButton m_qualityButton;
    public OptionsButton m_resolutionButton;
    public OptionsButton m_reflectionsButton;
    public OptionsButton m_lightingButton;
    public OptionsButton m_shadowsButton;
    public OptionsButton m_signInButton;
    public OptionsButton m_screenshotModeButton;
    public OptionsButton m_restorePurchasesButton;
    
    public GameObject m_birthYearButton;
    public ButtonController m_graphicsApplyButton;
    public OptionsButton m_invertXButton;
    public OptionsButton m_invertYButton;

    private GameObject m_currentTabHolder;

    private Tabs m_currentTab;

    /// <summary>
    /// Assigned in Awake, so it is already set even though the page deactivates itself at the end
    /// of Awake.
    /// </summary>
    public static OptionsController Instance = null;

    /// <summary>
    /// Quality level staged for ApplyQualitySettings. Levels pair up as 0/3, 1/4 and 2/5, and the
    /// higher member of each pair is chosen when shadows are enabled.
    /// </summary>
    private int m_qualityLevelToApply;
    private bool m_shadowsEnabled;

    private int m_currentResolutionIndex;
    private Resolution m_currentResolution;

    /// <summary>
    /// Reflection, subtitle and vibration flags start enabled, and InitializeButtons re-applies
    /// these defaults whenever their keys are missing.
    /// </summary>
    private bool m_reflectionsEnabled = true;

    private bool m_subtitlesEnabled = true;
    private bool m_vibrationEnabled = true;

    private bool m_invertX;
    private bool m_invertY;

    private bool m_signedIn;

    private string m_playerName = string.Empty;

    public GameObject leftButtonHelper;
    public GameObject rightButtonHelper;

    /// <summary>
    /// Lighting level 0, 1 or 2, held statically. ApplyQualitySettings turns it into 0, 1 or 4
    /// pixel lights and saves it as LightingMode.
    /// </summary>
    public static int m_lightingLevel;

    /// <summary>
    /// One-time setup in a fixed order: platform defaults, sign-in state, resolution list, then
    /// InitializeButtons, RestoreValuesFromPlayerPrefs and ApplyQualitySettings, and finally hiding
    /// the page until it is opened.
    /// </summary>
    private void Awake()
    {
        // Desktop and console players get first-run defaults of shadows on, lighting level 2 and
        // quality level 5. A key that is already saved is never overwritten.
        if (!Application.isMobilePlatform && (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) ||
            Application.isConsolePlatform)
        {
            if (!PlayerPrefs.HasKey("Shadow_Mode"))
            {
                PlayerPrefsExtensions.SetBool("Shadow_Mode", true);
            }
            
            if (!PlayerPrefs.HasKey("LightingMode"))
            {
                PlayerPrefs.SetInt("LightingMode", 2);
            }

            if (!PlayerPrefs.HasKey("Quality_Setting"))
            {
                PlayerPrefs.SetInt("Quality_Setting", 5);
            }
        }
       
        // The page starts signed out. OnSignedOut puts the Guest label on the sign-in button, and
        // RefreshSignInButton later corrects it from the provider.
        m_signedIn = false;
        m_playerName = Localization.Get("Guest");
        currentTabIndex = 0;

        OnSignedOut();
        
        Instance = this;

        // NONE makes sure the first SwitchToTab(GAME) from OnEnable passes its same-tab check.
        m_currentTab = Tabs.NONE;
        m_currentTabHolder = m_gameTabHolder;

        // Starts from the live screen resolution. The match loop below replaces it with the list
        // entry when the sizes agree.
        m_currentResolution = Screen.currentResolution;
        m_currentResolutionIndex = 0;
        m_resolutionIndexToApply = 0;

        m_lightingLevel = 0;

        // A saved index of -1 counts as no saved index. Without one, the native screen size is
        // stored under NativeWidth and NativeHeight.
        if (PlayerPrefs.HasKey("Resolution_Index") && PlayerPrefs.GetInt("Resolution_Index") != -1)
        {
            m_currentResolutionIndex = PlayerPrefs.GetInt("Resolution_Index");
            m_resolutionIndexToApply = m_currentResolutionIndex;
        }
        else
        {
            PlayerPrefs.SetInt("NativeWidth", Screen.currentResolution.width);
            PlayerPrefs.SetInt("NativeHeight", Screen.currentResolution.height);
        }

        m_availableResolutions = new List<Resolution>();

        Resolution res800x480 = new Resolution();
        res800x480.width = 800;
        res800x480.height = 480;

        Resolution res800x500 = new Resolution();
        res800x500.width = 800;
        res800x500.height = 500;

        Resolution res1280x720 = new Resolution();
        res1280x720.width = 1280;
        res1280x720.height = 720;

        Resolution res1280x768 = new Resolution();
        res1280x768.width = 1280;
        res1280x768.height = 768;

        Resolution res1920x1080 = new Resolution();
        res1920x1080.width = 1920;
        res1920x1080.height = 1080;

        Resolution res1920x1200 = new Resolution();
        res1920x1200.width = 1920;
        res1920x1200.height = 1200;

        // An aspect of 1.7 separates 16:9 screens (about 1.78) from 16:10 screens (1.6). Wide
        // screens get 800x480, 1280x720 and 1920x1080; the others get 800x500, 1280x768 and
        // 1920x1200.
        if (Camera.main.aspect >= 1.7f)
        {
            m_availableResolutions.Add(res800x480);
            m_availableResolutions.Add(res1280x720);
            m_availableResolutions.Add(res1920x1080);
        }
        else
        {
            m_availableResolutions.Add(res800x500);
            m_availableResolutions.Add(res1280x768);
            m_availableResolutions.Add(res1920x1200);    
        }

        // An exact width and height match with the current screen overrides the saved index. For
        // example, a 1280x720 screen at aspect 1.78 selects index 1 whatever Resolution_Index
        // holds. With no match, the saved or zero index stays.
        for (int i = 0; i < m_availableResolutions.Count; i++)
        {
            if (m_currentResolution.width == m_availableResolutions[i].width)
            {
                if (m_currentResolution.height == m_availableResolutions[i].height)
                {
                    m_currentResolutionIndex = i;
                    m_currentResolution = m_availableResolutions[i];
                    m_resolutionIndexToApply = i;
                    break;
                }
            }
        }

        // Must run before RestoreValuesFromPlayerPrefs. It sets m_qualityLevelToApply from the
        // live quality level, and the restore then replaces that with the saved Quality_Setting
        // before ApplyQualitySettings uses it.
        InitializeButtons();

        RestoreValuesFromPlayerPrefs();

        ApplyQualitySettings();

        // Hides the page after the initial apply. OnEnable rebuilds tab and button state each time
        // the page is shown again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Loads the staged graphics values from PlayerPrefs and leaves a field untouched when its key
    /// is missing.
    /// </summary>
    public void RestoreValuesFromPlayerPrefs()
    {
        if (PlayerPrefs.HasKey("Resolution_Index") && PlayerPrefs.GetInt("Resolution_Index") != -1)
        {
            m_currentResolutionIndex = PlayerPrefs.GetInt("Resolution_Index");
            m_resolutionIndexToApply = m_currentResolutionIndex;
        }
        else
        {
            // On Android with no saved index, the staged resolution becomes 1 while the current
            // index is 0. The first apply there therefore switches to the middle list entry, for
            // example 1280x720 on a wide screen.
            if (Application.platform == RuntimePlatform.Android)
            {
                m_currentResolutionIndex = 0;
                m_resolutionIndexToApply = 1;
            }
        }

        if (PlayerPrefs.HasKey("Quality_Setting"))
        {
            m_qualityLevelToApply = PlayerPrefs.GetInt("Quality_Setting");
        }

        if (PlayerPrefs.HasKey("Shadow_Mode"))
        {
            m_shadowsEnabled = PlayerPrefsExtensions.GetBool("Shadow_Mode");
        }

        if (PlayerPrefs.HasKey("LightingMode"))
        {
           m_lightingLevel = PlayerPrefs.GetInt("LightingMode"); 
        }

        if (PlayerPrefs.HasKey("Reflections_Mode"))
        {
            m_reflectionsEnabled = PlayerPrefsExtensions.GetBool("Reflections_Mode");
        }
    }

    /// <summary>
    /// Returns the object hovered by the last SwitchToTab that activated a page; it is null before
    /// any tab has been shown.
    /// </summary>
    public GameObject GetDefaultButton()
    {
        return m_currentDefaultButton;
    }


   /// <summary>
   /// Replaces the fixed three-entry list with every resolution the display reports, in
   /// Screen.resolutions order. Indices that are already staged or saved are not adjusted, so they
   /// now select from this list.
   /// </summary>
   public void UpdateAvailableResolutions()
    {
        m_availableResolutions = new List<Resolution>();

        foreach (Resolution res in Screen.resolutions)
        {
            m_availableResolutions.Add(res);

            if (MenuController.DebugMode)
            {
                Debug.Log("Supported resolution: " + res.width + "x" + res.height);
            }
        }
    }


    /// <summary>
    /// Tab toggle objects in strip order, indexed by currentTabIndex. MoveToLeftTab and
    /// MoveToRightTab walk this array.
    /// </summary>
    public GameObject[] optionsTabs;

    /// <summary>
    /// Position of the active tab in optionsTabs, not the Tabs enum value. Here GRAPHICS is 2 and
    /// OTHER is 3, the reverse of their enum order.
    /// </summary>
    private int currentTabIndex;

    /// <summary>
    /// Opening the page shows the game tab. The extra InitializeButtons call refreshes the buttons
    /// even when GAME was already current and SwitchToTab returned early.
    /// </summary>
    void OnEnable()
    {
        SwitchToTab(Tabs.GAME);
        InitializeButtons();
    }

    private GameObject m_currentDefaultButton;

    /// <summary>
    /// Does nothing when the requested tab is already current. Otherwise it hides every page, shows
    /// and fades in the new one, re-reads all button values, ticks the tab toggle and hovers the
    /// tab's first button.
    /// </summary>
    public void SwitchToTab(Tabs _newTab)
    {
        if (m_currentTab != _newTab)
        {
            DeactivateAllPages();

            MenuController.DeselectCurrentObject();

            GameObject m_objectToActivate = null;

            if (m_currentTabHolder != null)
            {
                TweenAlpha.Begin(m_currentTabHolder, 0.2f, 0f);
            }

            GameObject m_objectToHover = null;

            switch (_newTab)
            {
                case Tabs.GAME:
                    m_objectToActivate = m_gameTabHolder;
                    currentTabIndex = 0;
                    m_objectToHover = m_languageButton.gameObject;
                    break;

                case Tabs.CONTROLS:
                    m_objectToActivate = m_controlsTabHolder;
                    currentTabIndex = 1;
                    m_objectToHover = m_invertXButton.gameObject;
                    break;

                case Tabs.GRAPHICS:
                    m_objectToActivate = m_graphicsTabHolder;
                    currentTabIndex = 2;
                    // The graphics tab always opens with Apply disabled. The graphics Select
                    // methods enable it once something changes.
                    m_graphicsApplyButton.GetComponent<UIButton>().isEnabled = false;
                    m_objectToHover = m_resolutionButton.gameObject;
                    break;
                
                case Tabs.OTHER:
                    m_objectToActivate = m_otherTabHolder;
                    currentTabIndex = 3;
                    m_objectToHover = m_birthYearButton.gameObject;
                    RefreshSignInButton();
                    // On the other tab, the restore-purchases button is hidden on every platform
                    // except Android.
                    RemoveRestoreIfNotAndroid();
                    break;
                // For NONE or an unknown value nothing is activated, yet all pages stay hidden and
                // m_currentTab still records the value.
                default:
                    Debug.LogWarning("UNDEFINED TAB");
                    break;
            }

            if (m_objectToActivate != null)
            {
                m_objectToActivate.SetActive(true);

                // Re-reads PlayerPrefs and the live quality level, which throws away any graphics
                // choice not yet applied on every tab change.
                InitializeButtons();

                // Alpha is reset to 0 so the page fades in from invisible. The fade starts 0.1
                // seconds later and lasts 0.2 seconds.
                m_objectToActivate.GetComponent<UIPanel>().alpha = 0f;

                UITweener tweener = TweenAlpha.Begin(m_objectToActivate, 0.2f, 1f);
                tweener.delay = 0.1f;

                m_currentTabHolder = m_objectToActivate;

                // Uses the currentTabIndex set in the switch above to tick the matching toggle.
                optionsTabs[currentTabIndex].GetComponent<UIToggle>().Set(true);
                MenuController.DeHoverCurrentObject();
                MenuController.HoverObject(m_objectToHover);

                // Kept for GetDefaultButton.
                m_currentDefaultButton = m_objectToHover;
                
                
            }

            m_currentTab = _newTab;
            // Runs after m_currentTab is updated, because helper visibility depends on the new
            // tab.
            UpdateHelpersState();
        }
    }

    public void RemoveRestoreIfNotAndroid()
    {
        if(Application.platform != RuntimePlatform.Android){
            m_restorePurchasesButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the tab-navigation helpers only when a controller is connected and keyboard or
    /// controller input is in use. GAME (index 0) hides the left helper and OTHER (index 3) hides
    /// the right one, which matches where MoveToLeftTab and MoveToRightTab stop.
    /// </summary>
    public void UpdateHelpersState()
    {
        if (MenuController.controllerConnected && MenuController.UsingKeyboardOrController)
        {
            if (m_currentTab == Tabs.GAME)
            {
                leftButtonHelper.SetActive(false);
                rightButtonHelper.SetActive(true);
            }
            else if (m_currentTab == Tabs.OTHER)
            {
                leftButtonHelper.SetActive(true);
                rightButtonHelper.SetActive(false);
            }
            else
            {
                leftButtonHelper.SetActive(true);
                rightButtonHelper.SetActive(true);
            }
        }
        else
        {
            leftButtonHelper.SetActive(false);
            rightButtonHelper.SetActive(false);
        }
        
    }

    private void DeactivateAllPages()
    {
        m_controlsTabHolder.SetActive(false);
        m_gameTabHolder.SetActive(false);
        m_otherTabHolder.SetActive(false);
        m_graphicsTabHolder.SetActive(false);
    }

    /// <summary>
    /// Pushes the staged graphics state to Unity and saves it. SetQualityLevel is called with
    /// applyExpensiveChanges set to true. The reflections flag drives both realtime reflection
    /// probes and the _Glossiness of a fixed list of materials.
    /// </summary>
    public void ApplyQualitySettings()
    {
        if (MenuController.DebugMode)
        {
            Debug.Log("Apply quality settings!");
        }

        QualitySettings.SetQualityLevel(m_qualityLevelToApply, true);
        
        QualitySettings.realtimeReflectionProbes = m_reflectionsEnabled;

        if (m_reflectionsEnabled)
        {
            // Materials are edited only when Controls.Instance exists. Resources.Load returns the
            // material assets themselves, so every renderer using them changes. Where a ternary is
            // used, mobile platforms get a different glossiness; the other materials get the same
            // value on every platform.
            if (Controls.Instance != null)
            {
                Material diffuse02UsedInPropSet = Controls.propsV1;
                Material diffuse01UsedInPropSet = Controls.propsV2;

                float metallicEnabled = 0.95f;

                float propsv1MetallicDisabled = 0.4f;
                float propsv2MetallicDisabled = 0.35f;

                float wall12MetallicDisabled = 0.62f;
                float wall7MetallicDisabled = 0.55f;

                diffuse02UsedInPropSet.SetFloat("_Glossiness", Application.isMobilePlatform ? 0.55f : propsv1MetallicDisabled);
                diffuse01UsedInPropSet.SetFloat("_Glossiness", Application.isMobilePlatform ? 0.55f : propsv1MetallicDisabled);

                Material solBlanc = (Material)Resources.Load("Materials/SolBlanc");
                solBlanc.SetFloat("_Glossiness", Application.isMobilePlatform ? 0.65f : metallicEnabled);

                Material wall17 = (Material)Resources.Load("Materials/Wall17");
                wall17.SetFloat("_Glossiness", 0.9f);

                Material wall12 = (Material)Resources.Load("Materials/Wall12");
                wall12.SetFloat("_Glossiness", Application.isMobilePlatform ? 0.9f : wall12MetallicDisabled);

                Material wall8 = (Material)Resources.Load("Materials/Wall8");
                wall8.SetFloat("_Glossiness", 0.9f);

                Material wall7 = (Material)Resources.Load("Materials/Wall7");
                wall7.SetFloat("_Glossiness", Application.isMobilePlatform ? 0.9f : wall7MetallicDisabled);

                Material shipSurface = (Material)Resources.Load("Materials/ShipSurface");
                shipSurface.SetFloat("_Glossiness", Application.isMobilePlatform ? 0.6f : propsv2MetallicDisabled);

                Material light = (Material)Resources.Load("Materials/Light");
                light.SetFloat("_Glossiness", 0.9f);

                Material crate1 = (Material)Resources.Load("Materials/Crate1");
                crate1.SetFloat("_Glossiness", 0.9f);

                Material crate2 = (Material)Resources.Load("Materials/Crate2");
                crate2.SetFloat("_Glossiness", 0.9f);

                Material metalWall = (Material)Resources.Load("Materials/MetalWall");
                metalWall.SetFloat("_Glossiness", 0.9f);

                Material propset1 = (Material)Resources.Load("Materials/propset1");
                propset1.SetFloat("_Glossiness", 0.9f);

                Material propset2 = (Material)Resources.Load("Materials/propset2");
                propset2.SetFloat("_Glossiness", 0.9f);

                Material road_arc = (Material)Resources.Load("Materials/road_arc");
                road_arc.SetFloat("_Glossiness", 0.9f);

                Material ship_diffuse = (Material)Resources.Load("Materials/ship_diffuse");
                ship_diffuse.SetFloat("_Glossiness", 0.9f);

                Material walls = (Material)Resources.Load("Materials/Walls");
                walls.SetFloat("_Glossiness", 0.75f);

                Material MT_Marble = (Material)Resources.Load("Materials/MT_Marble");
                MT_Marble.SetFloat("_Glossiness", 0.95f);

                Material TX_Mur = (Material)Resources.Load("Materials/TX_Mur");
                TX_Mur.SetFloat("_Glossiness", 0.4f);
               
                Material MT_Wooden = (Material)Resources.Load("Materials/MT_Wooden");
                MT_Wooden.SetFloat("_Glossiness", 0.98f);

                Material Opera_Rambard = (Material)Resources.Load("Materials/Opera_Rambard");
                Opera_Rambard.SetFloat("_Glossiness", 0.3f);

                Material Opera_Wood = (Material)Resources.Load("Materials/Opera_Wood");
                Opera_Wood.SetFloat("_Glossiness", 0.9f);

                Material OperaWall = (Material)Resources.Load("Materials/OperaWall");
                OperaWall.SetFloat("_Glossiness", 0.9f);
            }
        }
        else
        {
            // With reflections off, each listed material's _Glossiness drops to 0.
            if (Controls.Instance != null)
            {
                Material diffuse02UsedInPropSet = Controls.propsV1;
                Material diffuse01UsedInPropSet = Controls.propsV2;
                
                diffuse02UsedInPropSet.SetFloat("_Glossiness", 0f);
                diffuse01UsedInPropSet.SetFloat("_Glossiness", 0f);

                Material solBlanc = (Material)Resources.Load("Materials/SolBlanc");
                solBlanc.SetFloat("_Glossiness", 0f);

                Material wall17 = (Material)Resources.Load("Materials/Wall17");
                wall17.SetFloat("_Glossiness", 0f);

                Material wall12 = (Material)Resources.Load("Materials/Wall12");
                wall12.SetFloat("_Glossiness", 0f);

                Material wall7 = (Material)Resources.Load("Materials/Wall7");
                wall7.SetFloat("_Glossiness", 0f);

                Material wall8 = (Material)Resources.Load("Materials/Wall8");
                wall8.SetFloat("_Glossiness", 0f);

                Material pillar2Mat = (Material)Resources.Load("Materials/Pillar2Mat");
                pillar2Mat.SetFloat("_Glossiness", 0f);

                Material shipSurface = (Material)Resources.Load("Materials/ShipSurface");
                shipSurface.SetFloat("_Glossiness", 0f);

                Material light = (Material)Resources.Load("Materials/Light");
                light.SetFloat("_Glossiness", 0f);

                Material crate1 = (Material)Resources.Load("Materials/Crate1");
                crate1.SetFloat("_Glossiness", 0f);

                Material crate2 = (Material)Resources.Load("Materials/Crate2");
                crate2.SetFloat("_Glossiness", 0f);

                Material metalWall = (Material)Resources.Load("Materials/MetalWall");
                metalWall.SetFloat("_Glossiness", 0f);

                Material propset1 = (Material)Resources.Load("Materials/propset1");
                propset1.SetFloat("_Glossiness", 0f);

                Material propset2 = (Material)Resources.Load("Materials/propset2");
                propset2.SetFloat("_Glossiness", 0f);

                Material road_arc = (Material)Resources.Load("Materials/road_arc");
                road_arc.SetFloat("_Glossiness", 0f);

                Material ship_diffuse = (Material)Resources.Load("Materials/ship_diffuse");
                ship_diffuse.SetFloat("_Glossiness", 0f);

                Material walls = (Material)Resources.Load("Materials/Walls");
                walls.SetFloat("_Glossiness", 0f);

                Material MT_Marble = (Material)Resources.Load("Materials/MT_Marble");
                MT_Marble.SetFloat("_Glossiness", 0f);

                Material TX_Mur = (Material)Resources.Load("Materials/TX_Mur");
                TX_Mur.SetFloat("_Glossiness", 0f);

                Material MT_Wooden = (Material)Resources.Load("Materials/MT_Wooden");
                MT_Wooden.SetFloat("_Glossiness", 0f);

                Material Opera_Rambard = (Material)Resources.Load("Materials/Opera_Rambard");
                Opera_Rambard.SetFloat("_Glossiness", 0f);
               
                Material Opera_Wood = (Material)Resources.Load("Materials/Opera_Wood");
                Opera_Wood.SetFloat("_Glossiness", 0f);

                Material OperaWall = (Material)Resources.Load("Materials/OperaWall");
                OperaWall.SetFloat("_Glossiness", 0f);
            }
        }
        
        // Levels 0, 1 and 2 become 0, 1 and 4 pixel lights. Any other stored value leaves
        // pixelLightCount at whatever SetQualityLevel set.
        if (m_lightingLevel == 0)
        {
            QualitySettings.pixelLightCount = 0;
        }
        else if (m_lightingLevel == 1)
        {
            QualitySettings.pixelLightCount = 1;
        }
        else if (m_lightingLevel == 2)
        {
            QualitySettings.pixelLightCount = 4;
        }

        // Graphics values are saved only here, so a choice persists only after Apply runs.
        PlayerPrefs.SetInt("Quality_Setting", m_qualityLevelToApply);
        PlayerPrefsExtensions.SetBool("Shadow_Mode", m_shadowsEnabled);
        PlayerPrefs.SetInt("LightingMode", m_lightingLevel);
        PlayerPrefsExtensions.SetBool("Reflections_Mode", m_reflectionsEnabled);

        // The coroutine waits two frames so the new resolution is in place before the UI root and
        // control rects are recomputed. It runs on the menu controller: Awake hides this page right
        // after this call, which would stop a coroutine of the page's own.
        GetComponentInParent<MenuController>().StartCoroutine(ResolutionChangeRoutine());
        // A missing or empty list falls back to the current screen resolution alone, so index 0
        // still resolves.
        if(m_availableResolutions == null || m_availableResolutions.Count <= 0){
            m_availableResolutions = new List<Resolution> { Screen.currentResolution };
        }
        // An out-of-range staged index skips SetResolution, but it is still saved below. A
        // resolution change is fullscreen at a preferred 60 Hz.
        if (m_resolutionIndexToApply < m_availableResolutions.Count)
        {
            Screen.SetResolution(m_availableResolutions[m_resolutionIndexToApply].width, m_availableResolutions[m_resolutionIndexToApply].height, true, 60);
        }
        
        PlayerPrefs.SetInt("Resolution_Index", m_resolutionIndexToApply);

        // Apply stays disabled until the next graphics change.
        DisableApplyButton();
    }

    private IEnumerator ResolutionChangeRoutine()
    {
        yield return null;
        yield return null;

        MenuController.GetInstance().UpdateRoot();

        // Controls may be absent, so its rect update is guarded, while the menu root is always
        // refreshed.
        if (Controls.Instance != null)
        {
            Controls.Instance.UpdateControlRects();
        }
    }

    /// <summary>
    /// Rebuilds every button's value from the live quality level and PlayerPrefs, and resets the
    /// staged graphics fields to match. Called from Awake, OnEnable and each tab switch.
    /// </summary>
    public void InitializeButtons()
    {
        m_currentQualityLevel = QualitySettings.GetQualityLevel();
        m_qualityLevelToApply = m_currentQualityLevel;
        
        m_qualityButton.SetValue("QualityLevel_" + m_currentQualityLevel.ToString());

        // Missing keys fall back to shadows off and reflections on.
        m_shadowsEnabled = false;

        if (PlayerPrefs.HasKey("Shadow_Mode"))
        {
            m_shadowsEnabled = PlayerPrefsExtensions.GetBool("Shadow_Mode");
        }
        
        m_shadowsButton.SetValue("ShadowsMode_" + m_shadowsEnabled.ToString());

        m_reflectionsEnabled = true;

        if (PlayerPrefs.HasKey("Reflections_Mode"))
        {
            m_reflectionsEnabled = PlayerPrefsExtensions.GetBool("Reflections_Mode");
        }
        
        m_reflectionsButton.SetValue(m_reflectionsEnabled.ToString());

        // With no saved index, iPhone players default to index 1. Other platforms keep the index
        // left by Awake or by the previous call.
        if (PlayerPrefs.HasKey("Resolution_Index") && PlayerPrefs.GetInt("Resolution_Index") != -1)
        {
            m_currentResolutionIndex = PlayerPrefs.GetInt("Resolution_Index"); 
        }
        else
        {
            
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                m_currentResolutionIndex = 1;
            }
        }

        // An index past the end of the list, such as one saved while a longer Screen.resolutions
        // list was in use, shows the live screen resolution instead.
        if (m_currentResolutionIndex < m_availableResolutions.Count)
        {
            m_currentResolution = m_availableResolutions[m_currentResolutionIndex];
        }
        else
        {
            m_currentResolution = Screen.currentResolution;
        }
        
        
        m_lightingLevel = 0;

        if (PlayerPrefs.HasKey("LightingMode"))
        {
            m_lightingLevel = PlayerPrefs.GetInt("LightingMode");
        }

        m_lightingButton.SetValue("LightingMode_" + m_lightingLevel.ToString());

        m_resolutionIndexToApply = m_currentResolutionIndex;

        m_resolutionButton.SetValue(m_currentResolution.width.ToString() + "x" + m_currentResolution.height.ToString());
        
        // Realigns the quality level with the shadows flag read above. For example, a live level 1
        // with Shadow_Mode true becomes 4.
        RefreshQualitySettingsToApply();
        
        m_subtitlesEnabled = true;
        
        if (PlayerPrefs.HasKey("Subtitles_Enabled"))
        {
            m_subtitlesEnabled = PlayerPrefsExtensions.GetBool("Subtitles_Enabled");
        }
         
        m_subtitlesButton.SetValue(m_subtitlesEnabled.ToString());

        m_vibrationEnabled = true;

        if (PlayerPrefs.HasKey("Vibration_Enabled"))
        {
            m_vibrationEnabled = PlayerPrefsExtensions.GetBool("Vibration_Enabled");
        }

        m_vibrationButton.SetValue(m_vibrationEnabled.ToString());

        CheckInversionAxes();

        m_languageButton.SetValue(Localization.language);
		// The screenshot button shows whether the UI is visible, which is the inverse of
		// ScreenshotMode.
		m_screenshotModeButton.SetValue((!MenuController.ScreenshotMode).ToString());
		
        RefreshSignInButton();
    }

    /// <summary>
    /// The parameter is ignored, because UpdateHelpersState reads input state from MenuController
    /// itself.
    /// </summary>
    public void NowUsingKeyboardOrController(bool newState)
    {
        UpdateHelpersState();
    }

    /// <summary>
    /// Asks the cloud provider whether the player is signed in. A signed-out result resets the name
    /// to Guest and clears MenuController.LoggedIn. A signed-in result shows m_playerName, which
    /// holds the display name only if OnSignedIn has run.
    /// </summary>
    public void RefreshSignInButton()
    {
        if (MenuController.DebugMode)
        {
            Debug.Log("Refresh Sign In Button!");
        }

        m_signedIn = Trollpants.CloudOnce.Cloud.Provider.IsSignedIn;
        
        if(!m_signedIn)
        {
            m_playerName = Localization.Get("Guest");
            m_signedIn = false;
            MenuController.LoggedIn = false;
        }
        
        m_signInButton.SetText(m_signedIn ? m_playerName : Localization.Get("Guest"));
        m_signInButton.SetTitleValue(m_signedIn ? "SignOut" : "SignIn");
    }

    /// <summary>
    /// Steps to the next quality tier and keeps the shadow half. The tiers are 0/3, 1/4 and 2/5,
    /// and the last wraps to the first. For example, level 5 with shadows on gives 3, and level 1
    /// with shadows off gives 2. A level outside 0 to 5 becomes 0.
    /// </summary>
    public void SelectNextQualityMode()
    {
        int finalValue = 0;

        if (m_qualityLevelToApply == 0 || m_qualityLevelToApply == 3)
        {
            if (m_shadowsEnabled)
            {
                finalValue = 4;
            }
            else
            {
                finalValue = 1;
            }
        }
        else if (m_qualityLevelToApply == 1 || m_qualityLevelToApply == 4)
        {
            if (m_shadowsEnabled)
            {
                finalValue = 5;
            }
            else
            {
                finalValue = 2;
            }
        }
        else if (m_qualityLevelToApply == 2 || m_qualityLevelToApply == 5)
        {
            if (m_shadowsEnabled)
            {
                finalValue = 3;
            }
            else
            {
                finalValue = 0;
            }
        }

        m_qualityLevelToApply = finalValue;
        
        m_qualityButton.SetValue("QualityLevel_" + m_qualityLevelToApply.ToString());

        EnableApplyButton();
    }


    /// <summary>
    /// Flips shadows and moves the staged quality to the matching half of its tier, so 2 becomes 5
    /// when shadows turn on.
    /// </summary>
    public void SelectNextShadowMode()
    {
        m_shadowsEnabled = !m_shadowsEnabled;
        m_shadowsButton.SetValue("ShadowsMode_" + m_shadowsEnabled.ToString());

        RefreshQualitySettingsToApply();
        EnableApplyButton();
    }

    /// <summary>
    /// Cycles through 0, 1, 2 and back to 0. The static level changes at once, but pixelLightCount
    /// only follows on Apply.
    /// </summary>
    public void SelectNextLightingMode()
    {
        m_lightingLevel++;

        if (m_lightingLevel > 2)
        {
            m_lightingLevel = 0;
        }

        m_lightingButton.SetValue("LightingMode_" + m_lightingLevel.ToString());

        RefreshQualitySettingsToApply();
        EnableApplyButton();
    }
    
    /// <summary>
    /// Unlike the graphics settings, this takes effect and is saved immediately. Show_UI stores the
    /// inverse of ScreenshotMode.
    /// </summary>
    public void ToggleScreenshotMode()
    {
        MenuController.ScreenshotMode = !MenuController.ScreenshotMode;
        m_screenshotModeButton.SetValue((!MenuController.ScreenshotMode).ToString());
        PlayerPrefsExtensions.SetBool("Show_UI", !MenuController.ScreenshotMode);
    }

    /// <summary>
    /// Keeps the tier of the staged quality and picks its shadowed or unshadowed member: 0/3, 1/4
    /// and 2/5 map to 3, 4 and 5 with shadows, and to 0, 1 and 2 without. Levels outside 0 to 5
    /// become 0.
    /// </summary>
    public void RefreshQualitySettingsToApply()
    {
        int finalValue = 0;

        if (m_qualityLevelToApply == 0 || m_qualityLevelToApply == 3)
        {
            if (m_shadowsEnabled)
            {
                finalValue = 3;
            }
            else
            {
                finalValue = 0;
            }
        }
        else if (m_qualityLevelToApply == 1 || m_qualityLevelToApply == 4)
        {
            if (m_shadowsEnabled)
            {
                finalValue = 4;
            }
            else
            {
                finalValue = 1;
            }
        }
        else if (m_qualityLevelToApply == 2 || m_qualityLevelToApply == 5)
        {
            if (m_shadowsEnabled)
            {
                finalValue = 5;
            }
            else
            {
                finalValue = 2;
            }
        }

        m_qualityLevelToApply = finalValue;
        
        m_qualityButton.SetValue("QualityLevel_" + m_qualityLevelToApply.ToString());
    }

    /// <summary>
    /// Steps through m_availableResolutions and wraps, so with three entries index 2 goes to 0. The
    /// screen itself changes only on Apply.
    /// </summary>
    public void SelectNextResolution()
    {
        m_resolutionIndexToApply++;

        if (m_resolutionIndexToApply >= m_availableResolutions.Count)
        {
            m_resolutionIndexToApply = 0;
        }

        m_resolutionButton.SetValue(m_availableResolutions[m_resolutionIndexToApply].width + "x" + m_availableResolutions[m_resolutionIndexToApply].height);

        EnableApplyButton();
    }
    
    /// <summary>
    /// Only staged. Reflection probes and material glossiness change on Apply.
    /// </summary>
    public void SelectNextReflectionMode()
    {
        m_reflectionsEnabled = !m_reflectionsEnabled;
        m_reflectionsButton.SetValue(m_reflectionsEnabled.ToString());

        EnableApplyButton();
    }

    public void EnableApplyButton()
    {
        m_graphicsApplyButton.GetComponent<UIButton>().isEnabled = true;
    }

    public void DisableApplyButton()
    {
        m_graphicsApplyButton.GetComponent<UIButton>().isEnabled = false;
    }

    public List<Resolution> GetAvailableResolutions()
    {
        return m_availableResolutions;
    }

    public bool SubtitlesAreEnabled()
    {
        return m_subtitlesEnabled;
    }

    /// <summary>
    /// Reads both axis-inversion flags from PlayerPrefs, defaulting to not inverted, and shows them
    /// on their buttons.
    /// </summary>
    public void CheckInversionAxes()
    {
        m_invertX = false;

        if (PlayerPrefs.HasKey("Invert_X_Enabled"))
        {
            m_invertX = PlayerPrefsExtensions.GetBool("Invert_X_Enabled");
        }

        m_invertXButton.SetValue(m_invertX.ToString());
        
        m_invertY = false;
      
        if (PlayerPrefs.HasKey("Invert_Y_Enabled"))
        {
            m_invertY = PlayerPrefsExtensions.GetBool("Invert_Y_Enabled");
        }

        m_invertYButton.SetValue(m_invertY.ToString());
    }

    /// <summary>
    /// The subtitle, inversion and vibration toggles each flip their flag, update their button and
    /// save to PlayerPrefs at once, with no Apply step.
    /// </summary>
    public void ToggleSubtitles()
    {
        m_subtitlesEnabled = !m_subtitlesEnabled;
        m_subtitlesButton.SetValue(m_subtitlesEnabled.ToString());

        PlayerPrefsExtensions.SetBool("Subtitles_Enabled", m_subtitlesEnabled);
    }

    public void ToggleInvertX()
    {
        m_invertX = !m_invertX;
        m_invertXButton.SetValue(m_invertX.ToString());

        PlayerPrefsExtensions.SetBool("Invert_X_Enabled", m_invertX);
    }

    public void ToggleInvertY()
    {
        m_invertY = !m_invertY;
        m_invertYButton.SetValue(m_invertY.ToString());

        PlayerPrefsExtensions.SetBool("Invert_Y_Enabled", m_invertY);
    }

    public bool IsXInverted()
    {
        return m_invertX;
    }

    public bool IsYInverted()
    {
        return m_invertY;
    }

    public void ToggleVibration()
    {
        m_vibrationEnabled = !m_vibrationEnabled;
        m_vibrationButton.SetValue(m_vibrationEnabled.ToString());

        PlayerPrefsExtensions.SetBool("Vibration_Enabled", m_vibrationEnabled);
    }

    /// <summary>
    /// Alternates between English and French and leaves any other language unchanged. Afterwards
    /// the toggle buttons are given their unchanged current values again.
    /// </summary>
    public void SelectNextLanguage()
    {

        if (Localization.language == "English")
        {
            Localization.language = "French";
        }
        else if (Localization.language == "French")
        {
            Localization.language = "English";
        }
        

        m_languageButton.SetValue(Localization.language);
        m_subtitlesButton.SetValue(m_subtitlesEnabled.ToString());
        m_vibrationButton.SetValue(m_vibrationEnabled.ToString());
        m_screenshotModeButton.SetValue((!MenuController.ScreenshotMode).ToString());
        m_invertXButton.SetValue(m_invertX.ToString());
        m_invertYButton.SetValue(m_invertY.ToString());
    }

    /// <summary>
    /// Branches on the cached m_signedIn instead of asking the provider. Before logging in, it
    /// turns off the guest-user default on the Google Play Games provider.
    /// </summary>
    public void SignInOrOut()
    {
        if (MenuController.DebugMode)
        {
            Debug.Log("Is Signed In: " + m_signedIn);
        }

        if (m_signedIn)
        {
            MenuController.GetInstance().LogOut();
        }
        else
        {
            Trollpants.CloudOnce.Internal.Providers.GooglePlayGamesCloudProvider.IsGuestUserDefault = false;
            MenuController.GetInstance().Login();
        }
    }

    /// <summary>
    /// Caches the provider's display name so that later calls to RefreshSignInButton can show it.
    /// </summary>
    public void OnSignedIn()
    {
        m_playerName = Trollpants.CloudOnce.Cloud.Provider.PlayerDisplayName;
        m_signInButton.SetText(m_playerName);
        m_signInButton.SetTitleValue("SignOut");

        m_signedIn = true;
    }

    /// <summary>
    /// Copies Music_Volume from PlayerPrefs onto the menu music and the in-game music controller,
    /// each only when present. A missing key reads as 0.
    /// </summary>
    public void OnMusicVolumeChanged()
    {
        if (MenuController.GetInstance() != null &&
            MenuController.GetInstance().m_menuMusic != null)
        {
            MenuController.GetInstance().m_menuMusic.volume = PlayerPrefs.GetFloat("Music_Volume");
        }

        if (Controls.Instance != null && Controls.Instance.musicController != null)
        {
            Controls.Instance.musicController.volume = PlayerPrefs.GetFloat("Music_Volume");
        }
    }

    public void OnSignedOut()
    {
        m_playerName = Localization.Get("Guest");
        m_signInButton.SetText(Localization.Get("Guest"));
        m_signInButton.SetTitleValue("SignIn");
        m_signedIn = false;
    }

    /// <summary>
    /// NONE means no tab is shown, so the next SwitchToTab with a real tab always goes ahead.
    /// </summary>
    public enum Tabs
    {
        GAME,
        CONTROLS,
        OTHER,
        GRAPHICS,
        NONE
    }

    /// <summary>
    /// Moves one tab right by sending OnClick to that tab object rather than calling SwitchToTab
    /// directly. At the last index the target equals the current index, so nothing is sent.
    /// </summary>
    public void MoveToRightTab()
    {
        int tabIndexToActivate = currentTabIndex + 1;

        if (tabIndexToActivate > optionsTabs.Length - 1) { tabIndexToActivate = currentTabIndex; }

        if (currentTabIndex != tabIndexToActivate)
        {
            optionsTabs[tabIndexToActivate].SendMessage("OnClick");
        }
    }

    /// <summary>
    /// Mirrors MoveToRightTab, and at index 0 nothing is sent.
    /// </summary>
    public void MoveToLeftTab()
    {

        int tabIndexToActivate = currentTabIndex - 1;

        if (tabIndexToActivate < 0) { tabIndexToActivate = currentTabIndex; }
        if (currentTabIndex != tabIndexToActivate)
        {
            optionsTabs[tabIndexToActivate].SendMessage("OnClick");
        }
    }

    /// <summary>
    /// Clicks the first tab, then hides every page and sets the tab to NONE, so reopening the page
    /// runs a full SwitchToTab(GAME) from OnEnable. Volumes in Controls are refreshed when it
    /// exists.
    /// </summary>
    public void ResetOnLeave()
    {
        currentTabIndex = 0;
        optionsTabs[currentTabIndex].SendMessage("OnClick");
        DeactivateAllPages();
        m_currentTab = Tabs.NONE;

        if (Controls.Instance != null)
        {
            Controls.Instance.UpdateVolumes();
        }
    }
}

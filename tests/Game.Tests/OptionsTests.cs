/*
 * Drives the options page through clicks and key presses on the main menu and the pause screen. It
 * then checks three things for each choice: the button's value label, the engine or game state
 * that choice controls, and whether the choice survives a simulated restart. The helpers build on
 * each other: StartMenuWithASave seeds Current_Level so Continue can wait for level 3, OpenOptions
 * can pause first with Escape, and Restart saves and reloads prefs around an engine reset before
 * putting back the desktop defaults. Tests that change static state, such as resolution, platform
 * or language, set it back so later tests start from the same defaults.
 */
using UnityEngine;
using Xunit;
using Btn = ButtonController.Type;

// The options page, opened from the main menu or the pause screen: each choice is saved and obeyed by the game.
public class OptionsTests : TestHost
{
    /// <summary>
    /// A getter rather than a cached field, so after Restart it returns the instance of the newly
    /// started game.
    /// </summary>
    static OptionsController Options { get { return OptionsController.Instance; } }

    // The menu with a game saved in level 3, which Continue loads.
    static void StartMenuWithASave()
    {
        // Set before StartMenu so the menu starts with a saved game; Continue then waits for level
        // 3 specifically.
        PlayerPrefs.SetInt("Current_Level", 3);
        StartMenu();
    }

    static void Continue()
    {
        Scenes.Click(Btn.RESUME);
        StepUntilLevel(3);
    }

    static void OpenOptions(bool fromPause)
    {
        // Inside a level the page is reached through the pause screen, so Escape comes first and
        // 60 frames let it appear before Options is clicked.
        if (fromPause) { Press(KeyCode.Escape); Engine.Step(60); }
        Scenes.Click(Btn.OPTIONS);
        // Gives the page 60 frames to open before the test reads its buttons.
        Engine.Step(60);
    }

    static void CloseOptions()
    {
        // Back leaves the page, and the 60 frames let the menu settle before the next click.
        Scenes.Click(Btn.BACK);
        Engine.Step(60);
    }

    // Pause, click one option, resume.
    static void ToggleFromPause(Btn option)
    {
        OpenOptions(true);
        Scenes.Click(option);
        // The second Escape resumes play straight from the open page, without going through Back,
        // and 60 frames bring the game back into play.
        Press(KeyCode.Escape);
        Engine.Step(60);
    }

    // Quits (the prefs are saved) and starts the game again: a new process with the engine's defaults.
    static void Restart()
    {
        // Order matters: prefs are written before Engine.Reset and read back after it, so only
        // what was saved survives the restart.
        PlayerPrefs.Save();
        Engine.Reset();
        PlayerPrefs.Reload();
        // The desktop defaults are set after the reload, so any value the test sees differently
        // afterwards must come from the game applying its saved options at start.
        Screen.SetResolution(1280, 720, false);
        QualitySettings.SetQualityLevel(3);
        StartMenu();
    }

    [Fact]
    public void GraphicsChoicesApplyFromThePauseScreenBehindThePleaseWaitAndComeBackOnTheNextStart()
    {
        StartMenuWithASave();
        // First start on a desktop: quality 5 (with shadows) and lighting level 2 (four pixel lights).
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Equal(4, QualitySettings.pixelLightCount);
        Continue();
        var wall = (Material)Resources.Load("Materials/Wall17");
        Assert.Equal(0.9f, wall.GetFloat("_Glossiness"));
        OpenOptions(true);
        Scenes.Click(Btn.TAB_GRAPHICS_OPTIONS);
        // One click cycles each of the five buttons to its next value; the asserts show where each
        // lands: 1920x1080, quality 0, shadows and reflections off, lighting 0.
        foreach (Btn option in new[] { Btn.RESOLUTION, Btn.SHADOWS, Btn.QUALITY, Btn.LIGHTING, Btn.REFLECTIONS }) Scenes.Click(option);
        Assert.Equal("1920x1080", Options.m_resolutionButton.valueLabel.text);
        Assert.Equal(Localization.Get("QualityLevel_0"), Options.m_qualityButton.valueLabel.text);
        Assert.Equal(Localization.Get("ShadowsMode_False"), Options.m_shadowsButton.valueLabel.text);
        Assert.Equal(Localization.Get("LightingMode_0"), Options.m_lightingButton.valueLabel.text);
        Assert.Equal(Localization.Get("False"), Options.m_reflectionsButton.valueLabel.text);

        // Apply works with a delay: 5 frames in, the please-wait panel is up and quality is still
        // 5; by 35 frames the choices are applied; by 125 frames the panel is gone.
        Scenes.Click(Btn.QUALITY_APPLY);
        Engine.Step(5);
        GameObject pleaseWait = MenuController.GetInstance().m_pleaseWait;
        Assert.True(pleaseWait.activeSelf);
        Assert.Equal(Localization.Get("PleaseWait"), pleaseWait.transform.FindChild("Text").GetComponent<UILabel>().text);
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Engine.Step(30);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(0, QualitySettings.pixelLightCount);
        Assert.False(QualitySettings.realtimeReflectionProbes);
        Assert.Equal(1920, Screen.width);
        // The material loaded before Apply goes from 0.9 to 0 glossiness, so the new quality
        // reached a level material already in use.
        Assert.Equal(0f, wall.GetFloat("_Glossiness"));
        Engine.Step(90);
        Assert.False(pleaseWait.activeSelf);

        // Restart sets quality 3 and width 1280 first, so reading 0 and 1920 here shows the
        // choices were saved and reapplied at start.
        Restart();
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(0, QualitySettings.pixelLightCount);
        Assert.False(QualitySettings.realtimeReflectionProbes);
        Assert.Equal(1920, Screen.width);
        OpenOptions(false);
        Scenes.Click(Btn.TAB_GRAPHICS_OPTIONS);
        Assert.Equal(Localization.Get("ShadowsMode_False"), Options.m_shadowsButton.valueLabel.text);
        Screen.SetResolution(1280, 720, false); // the engine's default again, for the tests that follow
    }

    [Fact]
    public void SubtitlesShowOnlyWhileTheOptionIsOn()
    {
        StartMenuWithASave();
        Continue();
        InGameUIManager ui = InGameUIManager.Instance;
        // Plays one dialog key, and the subtitle label shows its localized text while it runs.
        ui.PlayDialog(new[] { "Dialog_01" });
        Engine.Step(30);
        Assert.True(ui.subtitlesObj.activeSelf);
        Assert.Equal(Localization.Get("Dialog_01"), ui.subtitlesLabel.text);
        Engine.Step(200);

        // With subtitles off, the next dialog still plays but its subtitle object stays hidden.
        ToggleFromPause(Btn.SUBTITLES);
        ui.PlayDialog(new[] { "Dialog_02" });
        Engine.Step(30);
        Assert.True(ui.dialogController.isPlaying);
        Assert.False(ui.subtitlesObj.activeSelf);
    }

    [Fact]
    public void TheTrapCutsceneVibratesTheDeviceOnlyWhileTheVibrationOptionIsOn()
    {
        // Poses as Android for the vibration path; finally puts the desktop platform back, which
        // the other tests expect.
        Application.platform = RuntimePlatform.Android;
        PlayerPrefsExtensions.SetBool("GPG_GameCenter_Accepted", false); // no sign-in popup at start
        try
        {
            StartMenuWithASave();
            Continue();
            // The trap cutscene's animation events call Vibrate1 and Vibrate2.
            var trap = new GameObject("CutTrap").AddComponent<CutTrapKineController>();
            // Handheld.calls records each call; counting from before singles out the calls this
            // test makes.
            int before = Handheld.calls.Count;
            trap.SendMessage("Vibrate1");
            Assert.Equal("Vibrate", Handheld.calls[before]);

            ToggleFromPause(Btn.VIBRATION);
            // Once the option is off, Vibrate2 adds no call, and the toggle is stored as false
            // under Vibration_Enabled.
            trap.SendMessage("Vibrate2");
            Assert.Equal(before + 1, Handheld.calls.Count);
            Assert.False(PlayerPrefsExtensions.GetBool("Vibration_Enabled"));
        }
        finally { Application.platform = RuntimePlatform.WindowsPlayer; }
    }

    [Fact]
    public void ScreenshotModeHidesTheHudAndIsKeptAfterARestart()
    {
        StartMenuWithASave();
        OpenOptions(false);
        Scenes.Click(Btn.SCREENSHOT_MODE);
        Assert.Equal(Localization.Get("False"), Options.m_screenshotModeButton.valueLabel.text);

        // Restart saves and reloads prefs, so the HUD camera state seen after Continue comes from
        // the stored choice.
        Restart();
        Continue();
        Assert.False(InGameUIManager.Instance.transform.FindChild("Camera").GetComponent<Camera>().enabled);
    }

    [Fact]
    public void FrenchRelabelsTheGamePageAndTheLevelFollowsIt()
    {
        StartMenuWithASave();
        OpenOptions(false);
        // One click moves the language to French; finally sets English back so later tests read
        // English strings.
        Scenes.Click(Btn.LANGUAGE);
        try
        {
            Assert.Equal("French", Localization.language);
            Assert.Equal(Localization.Get("French"), Options.m_languageButton.valueLabel.text);
            // The toggle labels go through Localization.Get, so they are checked against the same
            // lookup in the new language.
            foreach (OptionsButton option in new[] { Options.m_subtitlesButton, Options.m_vibrationButton, Options.m_screenshotModeButton })
                Assert.Equal(Localization.Get("True"), option.valueLabel.text);

            CloseOptions();
            Continue();
            // The language is also saved under Current_Language, and MenuScript's static strings
            // are rebuilt for the level.
            Assert.Equal("French", PlayerPrefs.GetString("Current_Language"));
            Assert.Equal("Porter", MenuScript.grabString);
            // A desktop's tutorials (Leap wording by default) are French too, not left in English.
            Assert.StartsWith("Avancez", MenuScript.movingTutorialString);
            Assert.Equal("Touchez\nActiver", MenuScript.touchString);
        }
        finally { Localization.language = "English"; }
    }

    [Fact]
    public void InvertedAxesTurnTheCameraTheOtherWay()
    {
        StartMenuWithASave();
        OpenOptions(false);
        // Inversion sits on the controls tab; one click on each flips both axes.
        Scenes.Click(Btn.TAB_CONTROLS_OPTIONS);
        Scenes.Click(Btn.INVERT_X);
        Scenes.Click(Btn.INVERT_Y);
        Assert.Equal(Localization.Get("True"), Options.m_invertXButton.valueLabel.text);
        CloseOptions();
        Continue();

        // Positive axes held for 5 frames give negative yaw and pitch only because both axes are
        // inverted.
        Input.SetAxis("Mouse X", 1f);
        Input.SetAxis("Mouse Y", 1f);
        Engine.Step(5);
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Mouse Y", 0f);
        Assert.True(Controls.Instance.m_Yaw < 0f);
        Assert.True(Controls.Instance.m_Pitch < 0f);
    }

    [Fact]
    public void TabActionsSwitchPagesWithAFadeStopAtTheEndsAndLeavingResetsThePage()
    {
        StartMenu();
        OpenOptions(false);
        // E moves one tab right: the old tab hides at once, and the new tab's panel starts at
        // alpha 0 and reaches 1 within 20 frames.
        Press(KeyCode.E);
        Assert.True(Options.m_controlsTabHolder.activeSelf);
        Assert.False(Options.m_gameTabHolder.activeSelf);
        Assert.Equal(0f, Options.m_controlsTabHolder.GetComponent<UIPanel>().alpha);
        Engine.Step(20);
        Assert.Equal(1f, Options.m_controlsTabHolder.GetComponent<UIPanel>().alpha);

        // Starting from tab 1, three more presses would pass the last tab, yet toggle 3 stays set,
        // so the page stops at the end; Q then goes back one, to graphics.
        for (int i = 0; i < 3; i++) Press(KeyCode.E);
        Assert.True(Options.m_otherTabHolder.activeSelf);
        Assert.True(Options.optionsTabs[3].GetComponent<UIToggle>().value);
        Press(KeyCode.Q);
        Assert.True(Options.m_graphicsTabHolder.activeSelf);
        Assert.False(Options.m_otherTabHolder.activeSelf);

        // Closing and reopening the page puts it back on the first tab, index 0.
        CloseOptions();
        OpenOptions(false);
        Assert.True(Options.m_gameTabHolder.activeSelf);
        Assert.False(Options.m_graphicsTabHolder.activeSelf);
        Assert.True(Options.optionsTabs[0].GetComponent<UIToggle>().value);
    }

    [Fact]
    public void SignInAndOutFromTheAccountPageRelabelsTheButton()
    {
        StartMenu();
        OpenOptions(false);
        Scenes.Click(Btn.TAB_ACCOUNT_OPTIONS);
        OptionsButton signIn = Options.m_signInButton;
        Assert.Equal(Localization.Get("Guest"), signIn.valueLabel.text);
        Assert.Equal(Localization.Get("SignIn"), signIn.titleLabel.text);

        // The first click signs in and shows the provider's display name, and the second signs
        // out; each time the title swaps between SignIn and SignOut.
        Scenes.Click(Btn.SIGN_IN_OUT);
        Assert.True(Trollpants.CloudOnce.Cloud.Provider.IsSignedIn);
        Assert.Equal(Trollpants.CloudOnce.Cloud.Provider.PlayerDisplayName, signIn.valueLabel.text);
        Assert.Equal(Localization.Get("SignOut"), signIn.titleLabel.text);

        Scenes.Click(Btn.SIGN_IN_OUT);
        Assert.False(Trollpants.CloudOnce.Cloud.Provider.IsSignedIn);
        Assert.Equal(Localization.Get("Guest"), signIn.valueLabel.text);
        Assert.Equal(Localization.Get("SignIn"), signIn.titleLabel.text);
    }
}

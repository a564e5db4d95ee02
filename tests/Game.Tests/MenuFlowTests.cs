/*
 * Drives the game's persistent menu from a fresh launch (StartMenu) or from a level continued at a
 * checkpoint (ContinueInto). It clicks the menu's own buttons through Scenes.Click, presses keys
 * or loose buttons through Press, steps frames, then checks the UI context, the shown holders,
 * PlayerPrefs, time scale and the player's gear. Fresh runs before and after every test because
 * the settings it resets are static and would otherwise carry from one test into the next. Menu
 * looks the controller up on each use, since leaving a level builds a new one, and each screen
 * switch is waited out before the next click.
 */
using System;
using UnityEngine;
using Trollpants.CloudOnce;
using Xunit;
using Btn = ButtonController.Type;
using Ctx = MenuController.UIContext;

// The game's flow through the persistent menu: launch, new game, continue, chapters, pause, screens, links, thank-you pages.
public class MenuFlowTests : TestHost, IDisposable
{
    public MenuFlowTests() { Fresh(); }
    /// <summary>
    /// new hides TestHost's Dispose; because this class names IDisposable itself, xUnit's Dispose
    /// call lands here, resetting the statics before the base cleanup runs.
    /// </summary>
    public new void Dispose() { Fresh(); base.Dispose(); }

    // A fresh launch's state of what these tests change: desktop, default quality, pointer mode, screenshot mode off.
    static void Fresh()
    {
        QualitySettings.SetQualityLevel(3);
        QualitySettings.realtimeReflectionProbes = true;
        Application.isMobilePlatform = false;
        Application.quitRequested = false;
        Application.openedURLs.Clear();
        Cursor.visible = true;
        MenuController.UsingKeyboardOrController = false;
        MenuController.ScreenshotMode = false;
    }

    static MenuController Menu { get { return MenuController.GetInstance(); } }

    // A screen switch (hide, then show) takes 0.8 s.
    static void Wait() { Engine.Step(50); }

    // A button that the menu builder does not hold: a click hands its type to MenuController.
    static void Press(Btn type)
    {
        // A loose ButtonController whose only setting is its type, clicked through SendMessage as
        // a UI click would be.
        var button = new GameObject(type.ToString()).AddComponent<ButtonController>();
        button.m_type = type;
        button.gameObject.SendMessage("OnClick");
    }

    [Fact]
    public void LaunchRestoresTheSavedSettings()
    {
        // Saved quality 1, reflections on while the live setting is off, music at 0.3 and the UI
        // hidden; launch must apply each of them.
        PlayerPrefs.SetInt("Quality_Setting", 1);
        PlayerPrefsExtensions.SetBool("Reflections_Mode", true);
        QualitySettings.realtimeReflectionProbes = false;
        PlayerPrefs.SetFloat("Music_Volume", 0.3f);
        PlayerPrefsExtensions.SetBool("Show_UI", false);
        StartMenu();

        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(QualitySettings.realtimeReflectionProbes);
        Assert.Equal(0.3f, Menu.m_menuMusic.volume);
        // Screenshot mode: the HUD's camera is off.
        Assert.False(InGameUIManager.Instance.transform.FindChild("Camera").GetComponent<Camera>().enabled);
        // A replayed recording lowers the music for its length, then gives back the player's volume.
        Menu.ReduceMenuMusicVolume(0.2f, 1f);
        // 70 frames take the one-second reduction past its end.
        Engine.Step(70);
        Assert.Equal(0.3f, Menu.m_menuMusic.volume);
    }

    [Fact]
    public void AFirstMobileLaunchAsksForSignInBeforeTheMenu()
    {
        Application.isMobilePlatform = true;
        StartMenu();

        // A first mobile launch stores the UI as shown and resolution index 1, then holds the main
        // menu back behind the sign-in popup.
        Assert.True(PlayerPrefsExtensions.GetBool("Show_UI"));
        Assert.Equal(1, PlayerPrefs.GetInt("Resolution_Index"));
        Assert.Equal(Ctx.GPG_GAMECENTER_POPUP, Menu.GetUIContext());
        Assert.False(Menu.m_mainHolder.activeSelf);
        Scenes.Click(Btn.CANCEL);
        Wait();
        // Cancelling records a refusal: the key now exists and reads false.
        Assert.True(PlayerPrefs.HasKey("GPG_GameCenter_Accepted"));
        Assert.False(PlayerPrefsExtensions.GetBool("GPG_GameCenter_Accepted"));
        Assert.Equal(Ctx.MAIN_MENU, Menu.GetUIContext());
        Assert.True(Menu.m_mainHolder.activeSelf);
    }

    [Fact]
    public void NewGameOverASaveResetsTheProgressAndStartsLevelOne()
    {
        // A save several levels in, with gear and 5000 seconds played.
        PlayerPrefs.SetString("Has_BlowTorch", "Yes");
        PlayerPrefs.SetString("Has_JetPack", "Yes");
        PlayerPrefs.SetInt("TotalSecsPlayed", 5000);
        PlayerPrefs.SetInt("Current_Level", 3);
        PlayerPrefs.SetString("Last_Checkpoint", "Room5");
        StartMenu();

        Scenes.Click(Btn.NEW_GAME);
        StepUntilLevel(1);
        // New game clears the checkpoint, the gear and the play time.
        Assert.Equal("Start", PlayerPrefs.GetString("Last_Checkpoint"));
        Assert.False(Controls.Instance.hasBlowTorch);
        Assert.False(Controls.Instance.transform.FindChild("PlayerCamera/JetPack").gameObject.activeSelf);
        Assert.True(Controls.Instance.totalSeconds < 10);
    }

    [Fact]
    public void ContinueIsHiddenWithoutAGameToResume()
    {
        // Level 1 at its Start checkpoint gives nothing to resume.
        PlayerPrefs.SetInt("Current_Level", 1);
        PlayerPrefs.SetString("Last_Checkpoint", "Start");
        StartMenu();

        Assert.False(Menu.m_resumeButton.activeInHierarchy);
        Assert.True(Menu.m_newGameButton.activeInHierarchy);
    }

    [Fact]
    public void AChapterPresetsItsGearAndRestartsThePlayTime()
    {
        PlayerPrefsExtensions.SetBool("Game_Finished", true);
        PlayerPrefs.SetInt("TotalSecsPlayed", 5000);
        StartMenu();
        Scenes.Click(Btn.CHAPTERS);
        Wait();
        Scenes.Click(Btn.CHAPTER_3);
        StepUntilLevel(3);

        // Chapter 3 starts with gun and jetpack and a new clock, despite the 5000 saved seconds.
        Assert.Equal(3, Application.loadedLevel);
        Assert.True(Menu.IsInChapterMode());
        Assert.True(Controls.Instance.transform.FindChild("PlayerCamera/Gun").GetComponent<GunController>().enabled);
        Assert.True(Controls.Instance.transform.FindChild("PlayerCamera/JetPack").gameObject.activeSelf);
        Assert.True(Controls.Instance.totalSeconds < 10);
    }

    [Fact]
    public void PauseFreezesTheGameAndBackOrResumeGoOnPlaying()
    {
        ContinueInto(3, "Room5");
        Press(KeyCode.Escape);
        Wait();
        Assert.Equal(Ctx.PAUSE, Menu.GetUIContext());
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Controls.Instance.GetPause());
        Assert.True(Menu.m_mainHolder.activeSelf);

        Scenes.Click(Btn.OPTIONS);
        Wait();
        // Back from Options inside the pause returns to the pause page, not the main menu.
        Scenes.Click(Btn.BACK);
        Wait();
        Assert.Equal(Ctx.PAUSE, Menu.GetUIContext());
        // Back on the pause page itself resumes play, restoring the time scale and hiding the
        // menu.
        Press(Btn.BACK);
        Wait();
        Assert.Equal(MenuController.GameState.IN_GAME, Menu.GetGameState());
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Menu.m_mainHolder.activeSelf);

        InGameUIManager.Instance.PausePressed(); // the HUD's pause button
        Wait();
        Assert.True(Controls.Instance.GetPause());
        // Resume does the same after the HUD's pause.
        Scenes.Click(Btn.RESUME);
        Wait();
        Assert.False(Controls.Instance.GetPause());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void APausePressedDuringAScreenSwitchIsServedAfterIt()
    {
        PlayerPrefs.SetInt("Current_Level", 3);
        StartMenu();
        Scenes.Click(Btn.RESUME);
        while (Application.loadedLevel != 3) Engine.Step();
        Press(KeyCode.Escape); // while the switch away from the loading screen runs
        Wait();

        // The Escape is served once the switch ends: the pause page is up and the player is
        // paused.
        Assert.Equal(Ctx.PAUSE, Menu.GetUIContext());
        Assert.True(Controls.Instance.GetPause());
    }

    [Fact]
    public void LastCheckpointAndRestartReloadTheLevelWithItsGearAndTime()
    {
        // 300 seconds saved as the chapter 3 total, which a chapter 4 restart returns to, against
        // 900 overall.
        PlayerPrefs.SetInt("TotalSecsPlayed_3", 300);
        PlayerPrefs.SetInt("TotalSecsPlayed", 900);
        ContinueInto(4, "Room4");
        Controls before = Controls.Instance;
        Press(KeyCode.Escape);
        Wait();
        Scenes.Click(Btn.LAST_CHECKPOINT);
        Engine.Step(60);
        // Last checkpoint reloads the level, so a new Controls replaces the old one.
        Assert.NotSame(before, Controls.Instance);
        Assert.Equal("Room4", PlayerPrefs.GetString("Last_Checkpoint"));
        Assert.True(Controls.Instance.hasBlowTorch); // from Room4 on, chapter 4 is played with the blowtorch

        Press(KeyCode.Escape);
        Wait();
        Scenes.Click(Btn.RESTART_LEVEL);
        Engine.Step(60);
        Assert.Equal("Start", PlayerPrefs.GetString("Last_Checkpoint"));
        Assert.False(Controls.Instance.hasBlowTorch);
        Assert.InRange(Controls.Instance.totalSeconds, 300, 310); // back to the time at the end of chapter 3
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ExitGoesBackToARebuiltMenuWhereExitQuits()
    {
        ContinueInto(3, "Room5");
        MenuController inGame = Menu;
        Press(KeyCode.Escape);
        Wait();
        Scenes.Click(Btn.EXIT);
        Engine.Step(60);

        // Exit loads scene 0 with a new MenuController, where Continue shows because a game is
        // saved.
        Assert.Equal(0, Application.loadedLevel);
        Assert.NotSame(inGame, Menu);
        Assert.Equal(Ctx.MAIN_MENU, Menu.GetUIContext());
        Assert.True(Menu.m_resumeButton.activeInHierarchy);
        // From the main menu, Exit asks the application to quit.
        Scenes.Click(Btn.EXIT);
        Engine.Step(30);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ScreensOpenAndBackReturnsToTheMenu()
    {
        PlayerPrefsExtensions.SetBool("Game_Finished", true);
        StartMenu();
        // Each tuple pairs a main-menu button with the context it opens and the holder it must
        // show.
        var screens = new[] { (Btn.OPTIONS, Ctx.OPTIONS_PAGE, Menu.m_optionsHolder), (Btn.CHAPTERS, Ctx.CHAPTERS, Menu.m_chaptersHolder),
            (Btn.RECORDINGS, Ctx.RECORDINGS_REPLAY, Menu.m_recordingsHolder), (Btn.DONATION, Ctx.DONATION, Menu.m_donateHolder) };
        foreach (var (button, context, holder) in screens)
        {
            Scenes.Click(button);
            Wait();
            Assert.Equal(context, Menu.GetUIContext());
            Assert.True(holder.activeSelf);
            Assert.False(Menu.m_mainHolder.activeSelf);
            Scenes.Click(Btn.BACK);
            Wait();
            Assert.Equal(Ctx.MAIN_MENU, Menu.GetUIContext());
            Assert.False(holder.activeSelf);
            Assert.True(Menu.m_mainHolder.activeSelf);
        }
    }

    [Fact]
    public void KeyboardFocusFollowsTheVisibleButtons()
    {
        // Having donated shows the bonus button.
        PlayerPrefs.SetInt("Has_Donated", 1);
        StartMenu();
        Press(KeyCode.DownArrow);

        // The first arrow key only focuses New Game, whose right link leads to the now-visible
        // bonus button.
        Assert.Same(Menu.m_newGameButton, UICamera.hoveredObject);
        Assert.True(Menu.m_bonusButton.activeInHierarchy);
        Assert.Same(Menu.m_bonusButton, Menu.m_newGameButton.GetComponent<UIKeyNavigation>().onRight);
    }

    [Fact]
    public void PausedInSceneSevenDownFromResumeSkipsTheHiddenCheckpointButton()
    {
        StartMenu();
        // An empty scene registered as index 7, where the pause page hides Last checkpoint.
        Engine.RegisterScene(7, "Level7", () => { });
        Application.LoadLevel(7);
        Engine.Step();
        Menu.SetGameState(MenuController.GameState.IN_GAME); // as the level's Controls does
        Press(KeyCode.Escape);
        Wait();

        Assert.False(Menu.m_lastCheckpointButton.activeSelf);
        // Down from Resume skips the hidden button and lands on Options.
        Assert.Same(Menu.m_optionsButton, Menu.m_resumeButton.GetComponent<UIKeyNavigation>().onDown);
    }

    [Fact]
    public void TheArrowKeysMoveAlongTheMenuAndReturnPressesAnEnabledButton()
    {
        StartMenu();
        Press(KeyCode.Return); // the first key switches to the keyboard and focuses New Game
        Press(KeyCode.DownArrow);
        // With Options focused but disabled, Return leaves the menu on its main page; enabled
        // again, the same key opens Options.
        Menu.m_optionsButton.GetComponent<UIButton>().isEnabled = false;
        Press(KeyCode.Return);
        Wait();
        Assert.Equal(Ctx.MAIN_MENU, Menu.GetUIContext());
        Menu.m_optionsButton.GetComponent<UIButton>().isEnabled = true;
        Press(KeyCode.Return);
        Wait();
        Assert.Equal(Ctx.OPTIONS_PAGE, Menu.GetUIContext());
    }

    [Fact]
    public void WhereALinkIsHiddenTheArrowMovesToTheNearestButtonThatWay()
    {
        ContinueInto(3, "Room5");
        Press(KeyCode.Escape);
        Wait();
        for (int i = 0; i < 4; i++) Press(KeyCode.DownArrow); // the first focuses Continue, then Last checkpoint, Restart level, Options
        Assert.Same(Menu.m_optionsButton, UICamera.hoveredObject);
        Press(KeyCode.UpArrow); // its link leads to the hidden New Game
        Assert.Same(Menu.m_restartLevelButton, UICamera.hoveredObject);
    }

    [Fact]
    public void ThePleaseWaitOverlayStaysForItsDelayThenFades()
    {
        StartMenu();
        Scenes.Click(Btn.OPTIONS);
        Wait();
        Scenes.Click(Btn.TAB_GRAPHICS_OPTIONS);
        Engine.Step(5);
        Assert.Throws<InvalidOperationException>(() => Scenes.Click(Btn.QUALITY_APPLY)); // disabled until a setting changes
        // Two rounds check that the overlay works again after its first fade.
        for (int i = 0; i < 2; i++)
        {
            // Changing shadows enables Apply.
            Scenes.Click(Btn.SHADOWS);
            Scenes.Click(Btn.QUALITY_APPLY);
            Engine.Step(50); // hidden at 0.71 s, after a 0.5 s delay
            Assert.True(Menu.m_pleaseWait.activeSelf);
            Assert.Equal(1f, Menu.m_pleaseWait.GetComponent<UIPanel>().alpha);
            Engine.Step(35);
            // 85 frames in, the overlay is part-faded; by 105 it is gone.
            Assert.InRange(Menu.m_pleaseWait.GetComponent<UIPanel>().alpha, 0.01f, 0.99f);
            Engine.Step(20);
            Assert.False(Menu.m_pleaseWait.activeSelf);
        }
    }

    [Fact]
    public void LinksOpenTheirPageAndShareStartsTheShareIntent()
    {
        StartMenu();
        // Initialized so that Rate can unlock its achievement.
        Trollpants.CloudOnce.Cloud.Provider.Initialize();
        int shares = AndroidSocialGate.shares.Count;
        Scenes.Click(Btn.RATE);
        Press(Btn.FACEBOOK_LIKE);
        Press(Btn.TWITTER_FOLLOW);
        Press(Btn.GET_ON_PC);
        Press(Btn.SHARE_GAME);

        // Four of the five open a page, the first being the Android store one; Share opens none
        // and adds one share instead.
        Assert.Equal(4, Application.openedURLs.Count);
        Assert.StartsWith("market://details", Application.openedURLs[0]);
        Assert.Equal(shares + 1, AndroidSocialGate.shares.Count);
        Assert.Contains("ACHIEVEMENT_ID_RATE", Trollpants.CloudOnce.Internal.UnifiedAchievement.unlocked);
    }

    [Fact]
    public void TheEndOfTheGameLeadsToTheThankYouPageThatOkClosesToTheOneMenu()
    {
        ContinueInto(5, "Start");
        Controls.Instance.FinishedGameLoadMenu(); // the ending's last step
        Engine.Step(30);

        GameObject page = GameObject.Find("2DGUI/Camera/Anchor/ThankYouPanel");
        Assert.True(page.GetComponent<Animation>().IsPlaying("ShowDonationsPanel"));
        Assert.Equal(Localization.Get("ThankYouCenteredText"), page.transform.FindChild("CenteredText").GetComponent<UILabel>().text);
        // Ok hides the thank-you panel and at once starts showing the main menu.
        page.transform.FindChild("Buttons/Ok").gameObject.SendMessage("OnClick");
        Assert.True(page.GetComponent<Animation>().IsPlaying("HideDonationsPanel"));
        Assert.True(GameObject.Find("2DGUI/Camera/Anchor/MainMenu").GetComponent<Animation>().IsPlaying("ShowMainMenu"));
        Wait();
        Press(KeyCode.Escape);
        Wait();
        // Only one MenuController exists afterwards, and Escape leaves it on its main page.
        Assert.Equal(Ctx.MAIN_MENU, Assert.Single((MenuController[])UnityEngine.Object.FindObjectsOfType(typeof(MenuController))).GetUIContext());
    }

    [Fact]
    public void TheDemosEndShowsTheDemoThankYouPageOnlyOnce()
    {
        ContinueInto(3, "Room5");
        Controls.Instance.demo = true;
        Level.Enter(Level.Volume("End", "Checkpoint", GameObject.Find("LevelDesign/Checkpoints")));
        // Entering the "End" checkpoint in demo mode shows the demo thank-you page within 300
        // frames; reloading the menu must not show it again.
        Engine.Step(300);
        Assert.NotNull(GameObject.Find("2DGUI/Camera/Anchor/ThankYouDemoPanel"));

        Application.LoadLevel("Menu");
        Engine.Step(30);
        Assert.Null(GameObject.Find("2DGUI/Camera/Anchor/ThankYouDemoPanel"));
    }

    [Fact]
    public void WelcomeAndPlayerNameLabelsShowTheirText()
    {
        // A finished loop ending selects the welcome-back text.
        PlayerPrefsExtensions.SetBool("LoopEnding_Finished", true);
        UILabel welcome = new GameObject("Welcome", typeof(UILabel), typeof(WelcomeOrWelcomeBack)).GetComponent<UILabel>();
        UILabel hope = new GameObject("Hope", typeof(UILabel), typeof(PlayerName)).GetComponent<UILabel>();
        Application.isMobilePlatform = true;
        Cloud.Provider.Initialize(false);
        var book = new GameObject("Book", typeof(UILabel));
        // Built inactive so that the prefix is set before the book label starts.
        book.SetActive(false);
        PlayerNameOnBook onBook = book.AddComponent<PlayerNameOnBook>();
        onBook.before = "For ";
        book.SetActive(true);
        Cloud.Provider.ShutDown();
        Engine.Step();

        Assert.Equal(Localization.Get("WelcomeBackString"), welcome.text);
        Assert.Equal(Localization.Get("HopeStillOk"), hope.text);
        // The book joins its prefix with the name "Player".
        Assert.Equal("For Player", book.GetComponent<UILabel>().text);
    }
}

// The host's part: the Menu scene (index 0): its camera and the persistent MenuController with every screen it switches between.
using System;
using System.Collections.Generic;
using UnityEngine;
using Btn = ButtonController.Type;

public static partial class Scenes
{
    /// <summary>
    /// Three roots are built inactive and woken together at the end: the main camera, the
    /// MenuController with every screen and the 2DGUI thank-you pages. The menu music starts only
    /// after all three are active.
    /// </summary>
    static void BuildMenu()
    {
        // The camera stays inactive until it is woken at the end of this method.
        GameObject camera = Inactive(null, "Main Camera", typeof(Camera), typeof(AudioSource));
        camera.tag = "MainCamera";

        // The MenuController root is inactive, so its Awake runs only when the root is activated,
        // after every screen field below has been filled.
        GameObject root = Inactive(null, "MenuController", typeof(MenuController), typeof(AudioSource));
        var menu = root.GetComponent<MenuController>();
        menu.m_uiAudioSource = root.GetComponent<AudioSource>();
        // The three shared dialog clips are 4 s each.
        menu.commonDialogs = new[] { Sound("Donated1", 4f), Sound("Donated2", 4f), Sound("RefusedDonation1", 4f) };
        GameObject uiCamera = Child(root, "Camera", typeof(Camera), typeof(UICamera), typeof(AudioListener));
        menu.menuCamera = uiCamera.GetComponent<Camera>();
        menu.m_uiCamera = uiCamera.GetComponent<UICamera>();
        menu.m_menuMusic = Child(root, "Music", typeof(AudioSource)).GetComponent<AudioSource>();
        // The menu music is a 120 s clip set to loop.
        menu.m_menuMusic.clip = Sound("MenuMusic", 120f);
        menu.m_menuMusic.loop = true;
        // Inactive gives the occluder its own inactive state, so it stays hidden even after the
        // root is activated. The same holds for every screen built with Inactive below.
        menu.m_occluder = Inactive(root, "Occluder", typeof(UIPanel));

        // Main and pause menu: the large buttons in one table, the small ones (bonus among them) in another to its right; each button's
        // sprite gives it the height the table lays it out by.
        menu.m_mainHolder = MenuTween<TweenPosition>(Inactive(root, "Main", typeof(UIPanel)), 0.4f);
        menu.m_largeButtonsHolder = Child(menu.m_mainHolder, "Buttons", typeof(UITable));
        // Buttons are created in call order, so the large table's children are, in order: resume,
        // chapters, new game, last checkpoint, restart level, options and exit.
        Func<Btn, GameObject> large = type => MenuButton(menu.m_largeButtonsHolder, type, typeof(UIKeyNavigation), typeof(UISprite)).gameObject;
        menu.m_resumeButton = large(Btn.RESUME);
        menu.m_chaptersButton = large(Btn.CHAPTERS);
        menu.m_newGameButton = large(Btn.NEW_GAME);
        menu.m_lastCheckpointButton = large(Btn.LAST_CHECKPOINT);
        menu.m_restartLevelButton = large(Btn.RESTART_LEVEL);
        menu.m_optionsButton = large(Btn.OPTIONS);
        // Exit gets no MenuController field. It is kept only so the Column calls can link it.
        GameObject exit = large(Btn.EXIT);
        GameObject side = Child(menu.m_mainHolder, "SideButtons", typeof(UITable));
        // The side table sits 400 units to the right of the large one, inside Main.
        side.transform.localPosition = new Vector3(400f, 0f, 0f);
        Func<Btn, GameObject> sideButton = type => MenuButton(side, type, typeof(UIKeyNavigation), typeof(UISprite)).gameObject;
        menu.m_bonusButton = sideButton(Btn.BONUS);
        menu.m_recordingsButton = sideButton(Btn.RECORDINGS);
        menu.m_achievementsButton = sideButton(Btn.ACHIEVEMENTS);
        menu.m_leaderboardsButton = sideButton(Btn.LEADERBOARDS);
        // Rate and donation get no UIKeyNavigation here; Column adds one to each of them when it
        // links them.
        menu.m_rateButton = MenuButton(side, Btn.RATE).gameObject;
        menu.m_donationButton = MenuButton(side, Btn.DONATION).gameObject;
        // The links that MenuController leaves to the scene: the pause buttons, the side column, rate, donation and exit at the bottom.
        Column(menu.m_lastCheckpointButton, menu.m_restartLevelButton, menu.m_optionsButton);
        Column(menu.m_bonusButton, menu.m_recordingsButton, menu.m_achievementsButton, menu.m_leaderboardsButton);
        Column(menu.m_optionsButton, menu.m_donationButton, exit);
        // This call overwrites the links the call above set. Options' onDown, first set to
        // donation, becomes rate, and exit's onUp becomes rate too. Donation keeps onUp options
        // and onDown exit. Options' onUp, set to restart level by the first Column call, is never
        // touched again, because Column does not set onUp on its first button.
        Column(menu.m_optionsButton, menu.m_rateButton, exit);
        menu.m_rateButton.GetComponent<UIKeyNavigation>().onRight = menu.m_donationButton;
        // Rate and donation are also linked side by side, so left and right move between them.
        menu.m_donationButton.GetComponent<UIKeyNavigation>().onLeft = menu.m_rateButton;

        // Options: woken by MenuController.Awake, it deactivates itself at the end of its own Awake.
        GameObject optionsHolder = MenuTween<TweenPosition>(Inactive(root, "Options", typeof(UIPanel)), 0.4f);
        // OptionsController is added to the holder while it is inactive, so its Awake waits until
        // MenuController wakes the holder.
        var options = optionsHolder.AddComponent<OptionsController>();
        menu.m_optionsHolder = optionsHolder;
        options.m_gameTabHolder = Child(optionsHolder, "Game", typeof(UIPanel));
        options.m_controlsTabHolder = Child(optionsHolder, "Controls", typeof(UIPanel));
        options.m_graphicsTabHolder = Child(optionsHolder, "Graphics", typeof(UIPanel));
        options.m_otherTabHolder = Child(optionsHolder, "Other", typeof(UIPanel));
        options.m_languageButton = MenuOption(options.m_gameTabHolder, Btn.LANGUAGE);
        options.m_subtitlesButton = MenuOption(options.m_gameTabHolder, Btn.SUBTITLES);
        options.m_vibrationButton = MenuOption(options.m_gameTabHolder, Btn.VIBRATION);
        options.m_screenshotModeButton = MenuOption(options.m_gameTabHolder, Btn.SCREENSHOT_MODE);
        options.m_invertXButton = MenuOption(options.m_controlsTabHolder, Btn.INVERT_X);
        options.m_invertYButton = MenuOption(options.m_controlsTabHolder, Btn.INVERT_Y);
        options.m_qualityButton = MenuOption(options.m_graphicsTabHolder, Btn.QUALITY);
        options.m_resolutionButton = MenuOption(options.m_graphicsTabHolder, Btn.RESOLUTION);
        options.m_reflectionsButton = MenuOption(options.m_graphicsTabHolder, Btn.REFLECTIONS);
        options.m_lightingButton = MenuOption(options.m_graphicsTabHolder, Btn.LIGHTING);
        options.m_shadowsButton = MenuOption(options.m_graphicsTabHolder, Btn.SHADOWS);
        // Apply and birth year are plain buttons without title and value labels, unlike the
        // MenuOption entries.
        options.m_graphicsApplyButton = MenuButton(options.m_graphicsTabHolder, Btn.QUALITY_APPLY);
        options.m_signInButton = MenuOption(options.m_otherTabHolder, Btn.SIGN_IN_OUT);
        options.m_restorePurchasesButton = MenuOption(options.m_otherTabHolder, Btn.RESTORE_PURCHASES);
        options.m_birthYearButton = MenuButton(options.m_otherTabHolder, Btn.BIRTHYEAR).gameObject;
        // Back sits directly under the options holder rather than in a tab, so it ends all four
        // tab columns.
        options.m_backButton = MenuButton(optionsHolder, Btn.BACK);
        // optionsTabs in their on-screen order: game, controls, graphics, other (account).
        Column(options.m_languageButton.gameObject, options.m_subtitlesButton.gameObject, options.m_vibrationButton.gameObject, options.m_screenshotModeButton.gameObject, options.m_backButton.gameObject);
        Column(options.m_invertXButton.gameObject, options.m_invertYButton.gameObject, options.m_backButton.gameObject);
        Column(options.m_qualityButton.gameObject, options.m_resolutionButton.gameObject, options.m_reflectionsButton.gameObject, options.m_lightingButton.gameObject,
            options.m_shadowsButton.gameObject, options.m_graphicsApplyButton.gameObject, options.m_backButton.gameObject);
        // Back is last in each Column call, so each call overwrites its onUp. The last call wins,
        // which leaves Back's onUp pointing at the birth-year button.
        Column(options.m_signInButton.gameObject, options.m_restorePurchasesButton.gameObject, options.m_birthYearButton, options.m_backButton.gameObject);
        // Each tab's entries one under the other, Back below the longest tab (graphics).
        foreach (GameObject tab in new[] { options.m_gameTabHolder, options.m_controlsTabHolder, options.m_graphicsTabHolder, options.m_otherTabHolder })
            for (int i = 0; i < tab.transform.childCount; i++) tab.transform.GetChild(i).localPosition = new Vector3(0f, -100f * i, 0f);
        // The graphics tab's sixth entry (apply) sits at -100 × 5 = -500, so Back at -700 lies 200
        // units below it.
        options.m_backButton.transform.localPosition = new Vector3(0f, -700f, 0f);
        options.optionsTabs = Array.ConvertAll(new[] { Btn.TAB_GAME_OPTIONS, Btn.TAB_CONTROLS_OPTIONS, Btn.TAB_GRAPHICS_OPTIONS, Btn.TAB_ACCOUNT_OPTIONS },
            type => MenuButton(optionsHolder, type, typeof(UIToggle)).gameObject);
        options.leftButtonHelper = Child(optionsHolder, "LeftButtonHelper");
        options.rightButtonHelper = Child(optionsHolder, "RightButtonHelper");

        // Chapters: the list is found by path (ScrollPanel/Buttons/1_ChapterOne).
        menu.m_chaptersHolder = MenuTween<TweenPosition>(Inactive(root, "Chapters", typeof(UIPanel)), 0.4f);
        GameObject chapters = Child(Child(menu.m_chaptersHolder, "ScrollPanel", typeof(UIScrollView)), "Buttons", typeof(UITable));
        string[] numbers = { "One", "Two", "Three", "Four", "Five" };
        // CHAPTER_1 + i relies on the five chapter types being consecutive enum values. The loop
        // renames the buttons from their type name to 1_ChapterOne through 5_ChapterFive.
        for (int i = 0; i < numbers.Length; i++) MenuButton(chapters, Btn.CHAPTER_1 + i).name = (i + 1) + "_Chapter" + numbers[i];
        menu.m_chaptersBackButton = MenuButton(menu.m_chaptersHolder, Btn.BACK).gameObject;

        GameObject donate = MenuTween<TweenPosition>(Inactive(root, "Donation", typeof(UIPanel), typeof(DonationsPageController)), 0.4f);
        menu.m_donateHolder = donate;
        var donations = donate.GetComponent<DonationsPageController>();
        // The donation page's back button is stored as its ButtonController, while the three
        // donation buttons are stored as GameObjects.
        donations.m_backButton = MenuButton(donate, Btn.BACK);
        donations.smallDonationButton = MenuButton(donate, Btn.DONATE_SMALL).gameObject;
        donations.mediumDonationButton = MenuButton(donate, Btn.DONATE_REGULAR).gameObject;
        donations.largeDonationButton = MenuButton(donate, Btn.DONATE_LARGE).gameObject;
        donations.supportText = Child(donate, "SupportText", typeof(UILabel)).GetComponent<UILabel>();

        menu.m_recordingsHolder = MenuTween<TweenPosition>(Inactive(root, "Recordings", typeof(UIPanel), typeof(RecordingsPageController)), 0.4f);
        menu.m_recordingsHolder.GetComponent<RecordingsPageController>().m_backButton = MenuButton(menu.m_recordingsHolder, Btn.BACK, typeof(UIKeyNavigation));
        // Its chapter tabs and the content that lists a chapter's recordings (RecordingsScene.cs).
        menu.m_recordingsHolder.GetComponent<RecordingsPageController>().chaptersTabs = Array.ConvertAll(new[] { Btn.CHAPTER_1_RECORDINGS,
            Btn.CHAPTER_2_RECORDINGS, Btn.CHAPTER_3_RECORDINGS, Btn.CHAPTER_4_RECORDINGS, Btn.CHAPTER_5_RECORDINGS },
            type => MenuButton(menu.m_recordingsHolder, type, typeof(UIToggle)).gameObject);
        // This fills the recordings page's Content/ScrollPanel/Buttons table and loads the
        // RecordingSelector prefab into it.
        RecordingsPage(menu.m_recordingsHolder.GetComponent<RecordingsPageController>());

        // The loading screen fades in and out with a 0.2 s alpha tween instead of sliding.
        menu.m_loadingHolder = MenuTween<TweenAlpha>(Inactive(root, "Loading", typeof(UIPanel)), 0.2f);
        // PleaseWait is built with Child, not Inactive, so it becomes active as soon as the root
        // does.
        menu.m_pleaseWait = Child(root, "PleaseWait", typeof(UIPanel));
        Child(menu.m_pleaseWait, "Text", typeof(UILabel));

        // The popup (sign-in on a first mobile launch): title, content, its buttons and its own occluder.
        GameObject popup = MenuTween<TweenScale>(Inactive(root, "Popup", typeof(PopupController)), 0.3f);
        menu.m_popupController = popup.GetComponent<PopupController>();
        menu.m_popupController.m_titleLabel = Child(popup, "Title", typeof(UILabel)).GetComponent<UILabel>();
        menu.m_popupController.m_contentLabel = Child(popup, "Content", typeof(UILabel)).GetComponent<UILabel>();
        // The popup's buttons are listed in the order OK, Cancel, Yes, No.
        menu.m_popupController.m_buttons = new List<ButtonController>
            { MenuButton(popup, Btn.OK), MenuButton(popup, Btn.CANCEL), MenuButton(popup, Btn.YES), MenuButton(popup, Btn.NO) };
        // The popup's occluder has its own 0.3 s alpha tween, separate from the popup's scale
        // tween.
        menu.m_popupController.m_occluder = MenuTween<TweenAlpha>(Child(popup, "Occluder", typeof(UIPanel)), 0.3f);
        menu.m_popupController.m_specificElements = Child(popup, "SpecificElements");

        // The end-of-game thank-you pages: MenuScript finds its objects by path under 2DGUI/Camera/Anchor.
        GameObject gui2D = Inactive(null, "2DGUI", typeof(AudioSource));
        // MenuScript is added after 2DGUI has been made inactive, so it wakes only when 2DGUI is
        // activated at the end.
        var script = gui2D.AddComponent<MenuScript>();
        // This Camera is a plain object used only for the path; it carries no Camera component.
        GameObject anchor = Child(Child(gui2D, "Camera"), "Anchor");
        Anim(Child(anchor, "MainMenu"), "HideMainMenu", "ShowMainMenu");
        Anim(Child(anchor, "Exit"), "HideExitButton", "ShowExitButton");
        Child(anchor, "BackButton");
        Child(anchor, "Rate");
        Child(anchor, "Donate");
        script.continueButton = Child(anchor, "Continue");
        script.wallpaperOk = Child(anchor, "WallpaperOk");
        // The ad explanation is created inactive and stays hidden when 2DGUI is activated.
        script.adExplanation = Inactive(anchor, "AdExplanation");
        // Only the panel's OK callback is wired here. The panel itself is not stored, because
        // MenuScript finds it by path.
        ThankYouPanel(anchor, "ThankYouPanel", script.OkEndGamePressed);
        script.thankYouEndDemoPanel = ThankYouPanel(anchor, "ThankYouDemoPanel", script.OkEndDemoPressed);
        // The demo thank-you panel starts hidden.
        script.thankYouEndDemoPanel.SetActive(false);

        // Nothing in the menu wakes before this point. Activation goes camera, then the controller
        // root, then 2DGUI.
        camera.SetActive(true);
        root.SetActive(true);
        gui2D.SetActive(true);
        menu.m_menuMusic.Play(); // the music's play-on-awake
    }

    // The menu loads no prefab of its own: its screens are all in the scene.

    // A clickable menu button: NGUI's UIButton, and the ButtonController that tells MenuController its type.
    static ButtonController MenuButton(GameObject parent, Btn type, params Type[] more)
    {
        // The object is named by the type's text, so Btn.NEW_GAME gives NEW_GAME. ButtonController
        // is added last, after UIButton and any extra components.
        GameObject go = Child(parent, type.ToString(), typeof(UIButton));
        foreach (Type t in more) go.AddComponent(t);
        var button = go.AddComponent<ButtonController>();
        button.m_type = type;
        return button;
    }

    // Buttons one above the other: each one's UIKeyNavigation leads down to the next and up to the one before.
    static void Column(params GameObject[] buttons)
    {
        // Column(a, b, c) sets a.onDown = b, b.onUp = a, b.onDown = c and c.onUp = b. The ends are
        // not linked to each other, and a button's links from other calls stay unless this call
        // overwrites them.
        for (int i = 0; i < buttons.Length; i++)
        {
            // An existing UIKeyNavigation is reused, so links set by earlier calls survive on the
            // same component.
            UIKeyNavigation nav = buttons[i].GetComponent<UIKeyNavigation>() ?? buttons[i].AddComponent<UIKeyNavigation>();
            if (i > 0) nav.onUp = buttons[i - 1];
            if (i < buttons.Length - 1) nav.onDown = buttons[i + 1];
        }
    }

    // An options entry: a button with a title label and a value label.
    static OptionsButton MenuOption(GameObject parent, Btn type)
    {
        // OptionsButton is added on top of the UIButton and ButtonController that MenuButton puts
        // on the object.
        var option = MenuButton(parent, type).gameObject.AddComponent<OptionsButton>();
        option.titleLabel = Child(option.gameObject, "Title", typeof(UILabel)).GetComponent<UILabel>();
        option.valueLabel = Child(option.gameObject, "Value", typeof(UILabel)).GetComponent<UILabel>();
        return option;
    }

    // A thank-you page: its show/hide animations, its two localized texts and its OK button.
    static GameObject ThankYouPanel(GameObject parent, string name, EventDelegate.Callback ok)
    {
        GameObject panel = Child(parent, name);
        Anim(panel, "ShowDonationsPanel", "HideDonationsPanel");
        Child(panel, "CenteredText", typeof(UILabel), typeof(UILocalize));
        Child(panel, "Text", typeof(UILabel), typeof(UILocalize));
        // EventDelegate.Add appends the callback to the OK button's onClick list.
        EventDelegate.Add(Child(Child(panel, "Buttons"), "Ok", typeof(UIButton)).GetComponent<UIButton>().onClick, ok);
        return panel;
    }

    // A screen's show/hide tween, stopped until MenuController plays it.
    static GameObject MenuTween<T>(GameObject go, float duration) where T : UITweener
    {
        // The tween is disabled on creation, since an NGUI tweener plays while enabled. The
        // duration is in seconds.
        var tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.enabled = false;
        return go;
    }
}

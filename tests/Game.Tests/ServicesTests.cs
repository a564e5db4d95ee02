/*
 * Drives the menu and levels through the test host and checks what the game sends to sign-in,
 * achievements, leaderboards, the store and the expansion-file download, by reading the counters
 * and lists those services keep. Each test sets the platform and player prefs before starting the
 * menu, so the menu reads them at start. The constructor clears the static records that all tests
 * share. Disposal puts the platform back to a Windows player before the host's own cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using Trollpants.CloudOnce.Internal.Providers;
using UnityEngine;
using Xunit;
using Btn = ButtonController.Type;

// Sign-in, achievements, leaderboards, donations, the bonus and the expansion file: the services' stand-ins record what the game asked.
public class ServicesTests : TestHost, IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, but these flags and lists are static, so without
    /// clearing them a test would see what an earlier test unlocked, submitted or opened.
    /// </summary>
    public ServicesTests()
    {
        MenuController.LoggedIn = false;
        MenuScript.authenticated = false;
        UnifiedAchievement.unlocked.Clear();
        UnifiedAchievement.increments.Clear();
        Social.achievements.Clear();
        UnifiedLeaderboard.submitted.Clear();
        GenericLeaderboardsWrapper.overlaysShown.Clear();
    }

    void IDisposable.Dispose()
    {
        // Tests switch to iPhone or Android; restoring Windows keeps the next test from starting
        // on a mobile platform.
        Application.platform = RuntimePlatform.WindowsPlayer;
        Dispose();
    }

    static OptionsButton SignInButton { get { return OptionsController.Instance.m_signInButton; } }

    /// <summary>
    /// Only the file's presence under persistentDataPath/obb matters here, so it is written empty.
    /// </summary>
    static void PutExpansionFile()
    {
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "obb"));
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "obb", "main.1.game.obb"), "");
    }

    /// <summary>
    /// Opens options, waits 60 frames, then picks the account tab and waits 5 frames, so its
    /// sign-in and restore buttons can be clicked.
    /// </summary>
    static void OpenAccountOptions()
    {
        Scenes.Click(Btn.OPTIONS);
        Engine.Step(60);
        Scenes.Click(Btn.TAB_ACCOUNT_OPTIONS);
        Engine.Step(5);
    }

    [Fact]
    public void AcceptingThePopupSignsInAndSignInOutSignsOut()
    {
        // On iPhone the menu first shows the sign-in popup; OK signs in, and the options button
        // then shows the player's name and offers sign-out.
        Application.platform = RuntimePlatform.IPhonePlayer;
        StartMenu();
        Assert.Equal(MenuController.UIContext.GPG_GAMECENTER_POPUP, MenuController.GetInstance().GetUIContext());

        Scenes.Click(Btn.OK);
        Engine.Step(60);
        Assert.True(MenuController.LoggedIn);
        Assert.Equal("Player", SignInButton.valueLabel.text);
        Assert.Equal(Localization.Get("SignOut"), SignInButton.titleLabel.text);

        OpenAccountOptions();
        // One click signs out both the menu's flag and the cloud provider, and the button falls
        // back to the Guest and SignIn texts.
        Scenes.Click(Btn.SIGN_IN_OUT);
        Engine.Step();
        Assert.False(MenuController.LoggedIn);
        Assert.False(Cloud.Provider.IsSignedIn);
        Assert.Equal(Localization.Get("Guest"), SignInButton.valueLabel.text);
        Assert.Equal(Localization.Get("SignIn"), SignInButton.titleLabel.text);
    }

    [Fact]
    public void AcceptingTheSignInExplanationSignsInAndTheNextMenuSignsInByItself()
    {
        Application.platform = RuntimePlatform.Android;
        PutExpansionFile();
        // With acceptance false and the expansion file present, the menu shows the ad explanation.
        // Its OK button authenticates and stores Has_Accepted_GPG as 1, and that stored value lets
        // the second StartMenu sign in without asking.
        PlayerPrefsExtensions.SetBool("GPG_GameCenter_Accepted", false);
        StartMenu();
        MenuScript script = GameObject.Find("2DGUI").GetComponent<MenuScript>();
        Assert.True(script.adExplanation.activeSelf);
        script.OkAdExplanationPressed();
        Assert.True(MenuScript.authenticated);
        Assert.Equal(1, PlayerPrefs.GetInt("Has_Accepted_GPG"));
        script.AchievementsPressed();
        Assert.Contains("Achievements", Social.overlays);

        MenuScript.authenticated = false; // a later launch
        StartMenu();
        Assert.True(MenuScript.authenticated);
    }

    [Fact]
    public void TheGameUnlocksAchievementsWhereTheyHappenAndAchievementsOpensTheOverlay()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        PlayerPrefsExtensions.SetBool("GPG_GameCenter_Accepted", true);
        StartMenu();
        // The count is read before the click, so the assertion checks that one click adds exactly
        // one overlay.
        int overlays = GenericAchievementsWrapper.overlaysShown;
        Scenes.Click(Btn.ACHIEVEMENTS);
        Assert.Equal(overlays + 1, GenericAchievementsWrapper.overlaysShown);

        LoadLevel(1);
        var collectibles = Scenes.Child(null, "Collectibles");
        // The level gets a tagged Collectibles group holding a Recording with one dialog, and a
        // Hole with a KillZone; the player's trigger messages are sent directly instead of walking
        // the player there.
        collectibles.tag = "Collectibles";
        var recording = Scenes.Inactive(collectibles, "Recording", typeof(BoxCollider), typeof(Recording));
        recording.GetComponent<Recording>().dialogs = new[] { "Recording1" };
        recording.SetActive(true);
        var kill = Scenes.Child(Scenes.Child(null, "Hole"), "KillZone", typeof(BoxCollider));
        GameObject player = Controls.Instance.gameObject;
        player.SendMessage("OnTriggerEnter", recording.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        player.SendMessage("OnTriggerEnter", kill.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        // An AchievementsController is created at this point, and the end-level IDs are set on
        // Controls, before UnlockEndTreeAchievement is sent; the tree and perfect-world
        // achievements are then expected at 100 percent.
        new GameObject("Achievements", typeof(AchievementsController));
        Controls.Instance.currentEndLevelAchievementID = "ACHIEVEMENT_ID_TREE_ENDING";
        Controls.Instance.currentEndLevelPerfectAchievementID = "ACHIEVEMENT_ID_PERFECT_WORLD";
        player.SendMessage("UnlockEndTreeAchievement");
        Engine.Step();

        // One recording adds 100/15, about 6.67 percent, to the master explorer achievement, and
        // the kill zone unlocks lost in space.
        Assert.Equal(new[] { new KeyValuePair<string, double>("ACHIEVEMENT_ID_MASTER_EXPLORER", 100.0 / 15) }, UnifiedAchievement.increments);
        Assert.True(Achievements.lostInSpace.IsUnlocked);
        Assert.Equal(100.0, Social.achievements["ACHIEVEMENT_ID_TREE_ENDING"]);
        Assert.Equal(100.0, Social.achievements["ACHIEVEMENT_ID_PERFECT_WORLD"]);
    }

    [Fact]
    public void ReachingTheLastChapterEndSubmitsTheChapterTimeAndTheTotalInMilliseconds()
    {
        StartMenu();
        Scenes.Click(Btn.LEADERBOARDS);
        // Two clicks leave exactly one recorded overlay, whose leaderboard id is the empty string.
        Scenes.Click(Btn.LEADERBOARDS);
        Assert.Equal(new[] { "" }, GenericLeaderboardsWrapper.overlaysShown);

        // Worked example: with a total of 1500 seconds and 900 stored under TotalSecsPlayed_4,
        // chapter 5 is submitted as 600 000 ms and the whole game as 1 500 000 ms. The assertion
        // lets the total read from Controls reach 1504.
        PlayerPrefs.SetInt("Current_Level", 5);
        PlayerPrefs.SetInt("TotalSecsPlayed", 1500);
        PlayerPrefs.SetInt("TotalSecsPlayed_4", 900);
        LoadLevel(5);
        var end = Scenes.Child(null, "End", typeof(BoxCollider));
        end.tag = "Checkpoint";
        Scenes.Child(end, "Spawn");
        long total = Controls.Instance.totalSeconds;
        Controls.Instance.gameObject.SendMessage("OnTriggerEnter", end.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);

        Assert.InRange(total, 1500, 1504);
        Assert.Equal(new[] { Pair("LEADERBOARD_ID_CHAPTER5", (total - 900) * 1000), Pair("LEADERBOARD_ID_ENTIRE_GAME", total * 1000) }, UnifiedLeaderboard.submitted);
    }

    static KeyValuePair<string, long> Pair(string id, long score)
    {
        return new KeyValuePair<string, long>(id, score);
    }

    [Fact]
    public void DonationsAskTheStoreUnpaidAndOnlyAnOwnedProductGrantsTheBonus()
    {
        Application.platform = RuntimePlatform.Android;
        PutExpansionFile();
        PlayerPrefsExtensions.SetBool("GPG_GameCenter_Accepted", false);
        StartMenu();
        GameObject bonus = MenuController.GetInstance().m_bonusButton;
        Assert.False(bonus.activeSelf);

        Scenes.Click(Btn.DONATION);
        Engine.Step(60);
        Assert.Equal(MenuController.UIContext.DONATION, MenuController.GetInstance().GetUIContext());
        // The unpaid purchases are checked by the lines they print. The finally block restores
        // Console.Out even when a click throws, so later tests keep their output.
        var output = new StringWriter();
        var waits = new List<bool>();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (Btn type in new[] { Btn.DONATE_SMALL, Btn.DONATE_REGULAR, Btn.DONATE_LARGE })
            {
                Scenes.Click(type);
                // Please-wait is read right after each click, before the 30 frames after which the
                // final check expects it hidden.
                waits.Add(MenuController.PleaseWaitDisplayed);
                Engine.Step(30);
            }
        }
        finally { Console.SetOut(console); }
        Assert.Equal(new[] { true, true, true }, waits);
        // The three buttons ask for donation, donation5 and donation20. None is paid, so
        // Has_Donated stays unset and the bonus button stays hidden.
        Assert.Contains("purchase of donation not paid", output.ToString());
        Assert.Contains("purchase of donation5 not paid", output.ToString());
        Assert.Contains("purchase of donation20 not paid", output.ToString());
        Assert.False(MenuController.PleaseWaitDisplayed);
        Assert.False(PlayerPrefs.HasKey("Has_Donated"));
        Assert.False(bonus.activeSelf);

        // Marking donation5 as owned and then restoring purchases from the account tab sets
        // Has_Donated, plays the Donated1 dialog and shows the bonus button.
        AndroidInAppPurchaseManager.Instance.AddOwnedProductForTest("donation5");
        Scenes.Click(Btn.BACK);
        Engine.Step(60);
        OpenAccountOptions();
        Scenes.Click(Btn.RESTORE_PURCHASES);
        Engine.Step(10);
        Assert.Equal(1, PlayerPrefs.GetInt("Has_Donated"));
        Assert.Equal("Donated1", InGameUIManager.Instance.dialogController.clip.name);
        Assert.True(InGameUIManager.Instance.dialogController.isPlaying);
        Assert.True(bonus.activeSelf);
    }

    [Fact]
    public void BonusShowsOnceTheGameIsFinishedOnDesktopAndLoadsTheBonusLevel()
    {
        // Game_Finished alone, with no donation, shows the bonus button here; clicking it loads
        // level 6, named Bonus.
        PlayerPrefsExtensions.SetBool("Game_Finished", true);
        StartMenu();
        Assert.True(MenuController.GetInstance().m_bonusButton.activeInHierarchy);

        Scenes.Click(Btn.BONUS);
        StepUntilLevel(6);
        Assert.Equal("Bonus", Application.loadedLevelName);
    }

    [Fact]
    public void AMissingExpansionFileIsDownloadedAndBlocksSignInUntilItIsThere()
    {
        Application.platform = RuntimePlatform.Android;
        PlayerPrefsExtensions.SetBool("GPG_GameCenter_Accepted", true);
        // The fetch count is read before the menu starts. Without the expansion file, the menu
        // marks it missing, requests a download and stays signed out, even though sign-in was
        // accepted.
        int fetches = GooglePlayDownloader.fetchRequests;
        StartMenu();
        Assert.True(MenuController.OBB_Missing);
        Assert.True(GooglePlayDownloader.fetchRequests > fetches);
        Assert.False(MenuController.LoggedIn);

        // Once the file appears, 20 frames are enough for the menu to clear the flag and finish
        // the sign-in it held back.
        PutExpansionFile();
        Engine.Step(20);
        Assert.False(MenuController.OBB_Missing);
        Assert.True(MenuController.LoggedIn);
        Assert.Equal("Player", SignInButton.valueLabel.text);
    }
}

/*
 * Tests recordings from pickup to replay, driving the game through TestHost and Engine.Step. A
 * pickup is built under a Collectibles object and the player is made to walk into it; the tests
 * then check PlayerPrefs, the notification, the voice clips and the achievement increments. The
 * page tests open the RECORDINGS page from the pause screen or the main menu. They read its
 * buttons under m_recordingButtonsHolder and drive them with key presses and NGUI press messages.
 * Each test starts with the increments cleared and ends by resetting the static keyboard flag and
 * shutting the cloud provider down.
 */
using System;
using System.Linq;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using UnityEngine;
using Xunit;
using Btn = ButtonController.Type;

// Recordings: picked up in the levels, replayed from the RECORDINGS page of the main menu or the pause screen.
// A chapter's three recordings (example/RecordingsScene.cs) are two clips each: Recording<chapter>_<n>a (4 s) and ..b (6 s).
public class RecordingsTests : TestHost, IDisposable
{
    /// <summary>
    /// Cleared per test, so the increments asserted after two pickups hold only that test's
    /// reports.
    /// </summary>
    public RecordingsTests() { UnifiedAchievement.increments.Clear(); }
    /// <summary>
    /// The keyboard flag is static, so without this reset it would carry into the next test.
    /// </summary>
    public new void Dispose() { MenuController.UsingKeyboardOrController = false; Cloud.Provider.ShutDown(); base.Dispose(); }

    static RecordingsPageController Page { get { return RecordingsPageController.Instance; } }
    static AudioSource Voice { get { return InGameUIManager.Instance.dialogController; } }

    /// <summary>
    /// Buttons come in child order, so the tests index them as recordings 1 to 3 of the shown
    /// chapter.
    /// </summary>
    static DialogSelectorController[] Buttons()
    {
        return Page.m_recordingButtonsHolder.GetComponentsInChildren<DialogSelectorController>();
    }

    // The chapter shown: the recording clips that the buttons hold.
    static string Listed()
    {
        // Gives "a+b" per button, space separated, e.g. "Recording3_1a+Recording3_1b
        // Recording3_2a+Recording3_2b ...".
        return string.Join(" ", Buttons().Select(b => string.Join("+", b.clips.Select(c => c.name))));
    }

    /// <summary>
    /// Hides TestHost.Press and then runs 29 steps, so the menu has reacted to the key before the
    /// next assert.
    /// </summary>
    static new void Press(KeyCode key)
    {
        TestHost.Press(key);
        Engine.Step(29);
    }

    // NGUI's press and release on a recording's button.
    static void Tap(DialogSelectorController button)
    {
        // A press followed by a release is one tap; the single step after it lets the controller
        // act on it.
        button.gameObject.SendMessage("OnPress", true);
        button.gameObject.SendMessage("OnPress", false);
        Engine.Step();
    }

    // A recording pickup as a level holds it: under Collectibles, the player walks into it.
    static GameObject Pickup(int chapter, int n)
    {
        var collectibles = Scenes.Child(null, "Collectibles");
        collectibles.tag = "Collectibles";
        // Built inactive, so that Recording wakes only once its two dialog names are set on the
        // next line.
        var recording = Scenes.Inactive(collectibles, "Recording" + n, typeof(BoxCollider), typeof(Recording));
        recording.GetComponent<Recording>().dialogs = new[] { "Recording" + chapter + "_" + n + "a", "Recording" + chapter + "_" + n + "b" };
        recording.SetActive(true);
        return recording;
    }

    static void Touch(GameObject recording)
    {
        // Sent to the player's object as a physics trigger would send it, followed by two steps.
        Controls.Instance.gameObject.SendMessage("OnTriggerEnter", recording.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        Engine.Step(2);
    }

    [Fact]
    public void APickedUpRecordingIsSavedCountedPlayedAndGoneOnReload()
    {
        Cloud.Provider.Initialize(false); // a signed-in player, whose achievements are reported
        LoadLevel(2);
        GameObject first = Pickup(2, 1);
        Touch(first);
        Engine.Step(90);

        Assert.True(first == null);
        // The saved flag is keyed by the name of the pickup's first clip, plus "_PickedUp".
        Assert.Equal(1, PlayerPrefs.GetInt("Recording2_1a_PickedUp"));
        Assert.Equal(1, PlayerPrefs.GetInt("RecordingsPickedUp"));
        // 15 is five chapters of three recordings each.
        Assert.Contains("1/15 " + Localization.Get("Notification_RecordingCollected"), InGameUIManager.Instance.notificationLabel.text);
        Assert.Equal("Recording2_1a", Voice.clip.name);
        Assert.True(Voice.isPlaying);
        Engine.Step(160);
        Assert.Equal("Recording2_1b", Voice.clip.name);

        Touch(Pickup(2, 2));
        Assert.Equal(2, PlayerPrefs.GetInt("RecordingsPickedUp"));
        // Each report is the progress so far as a percentage of 15: 100/15 ≈ 6.67 after one
        // recording, 200/15 ≈ 13.33 after two.
        Assert.Equal(new[] { 100.0 / 15, 200.0 / 15 }, UnifiedAchievement.increments.Select(p => p.Value));

        // After the reload, the first step removes the pickup already saved, and the unsaved one
        // stays.
        LoadLevel(2);
        GameObject again = Pickup(2, 1), other = Pickup(2, 3);
        Engine.Step();
        Assert.True(again == null);
        Assert.False(other == null);
    }

    [Fact]
    public void ThePageOpensOnTheCurrentChapterListsItsRecordingsAndSwitchesTabs()
    {
        // Only recording 2 of chapter 3 is saved, so only the middle button is unlocked.
        PlayerPrefs.SetInt("Current_Level", 3);
        PlayerPrefs.SetInt("Recording3_2a_PickedUp", 1);
        StartMenu();
        Scenes.Click(Btn.RESUME);
        StepUntilLevel(3);
        Press(KeyCode.Escape);
        Engine.Step(30);
        Scenes.Click(Btn.RECORDINGS);
        Engine.Step(60);

        // Chapter 3's recordings, grouped by name, locked until picked up; a key focuses the first, linked down to BACK.
        Assert.Equal("Recording3_1a+Recording3_1b Recording3_2a+Recording3_2b Recording3_3a+Recording3_3b", Listed());
        DialogSelectorController[] buttons = Buttons();
        Assert.Equal(new[] { "Recording 1", "Recording 2", "Recording 3" }, buttons.Select(b => b.titleLabel.text));
        Assert.Equal(new[] { true, false, true }, buttons.Select(b => b.m_locked.activeSelf));
        Press(KeyCode.DownArrow);
        Assert.Same(buttons[0].gameObject, UICamera.hoveredObject);
        Assert.Same(Page.m_backButton.gameObject, buttons[2].GetComponent<UIKeyNavigation>().onDown);
        Assert.Same(buttons[0].gameObject, Page.m_backButton.GetComponent<UIKeyNavigation>().onUp);

        // E moves to the next chapter and Q to the previous one: 3 → 4, then 4 → 3 → 2.
        Press(KeyCode.E);
        Assert.StartsWith("Recording4_1a", Listed());
        Press(KeyCode.Q);
        Press(KeyCode.Q);
        Assert.StartsWith("Recording2_1a", Listed());
        // E on chapter 5 still lists chapter 5, so the tabs do not go past the last chapter.
        Scenes.Click(Btn.CHAPTER_5_RECORDINGS);
        Engine.Step(30);
        Press(KeyCode.E);
        Assert.StartsWith("Recording5_1a", Listed());

        Press(KeyCode.Backspace);
        Engine.Step(30);
        Assert.Equal(MenuController.UIContext.PAUSE, MenuController.GetInstance().GetUIContext());
        Assert.False(MenuController.GetInstance().m_recordingsHolder.activeSelf);
    }

    [Fact]
    public void AnUnlockedRecordingReplaysWithTheMusicLoweredUntilItEndsOrIsPressedAgain()
    {
        // Recordings 1 and 2 of chapter 1 are saved; recording 3 stays locked.
        PlayerPrefs.SetInt("Recording1_1a_PickedUp", 1);
        PlayerPrefs.SetInt("Recording1_2a_PickedUp", 1);
        StartMenu();
        AudioSource music = MenuController.GetInstance().m_menuMusic;
        float volume = music.volume;
        Scenes.Click(Btn.RECORDINGS);
        Engine.Step(60);
        DialogSelectorController[] buttons = Buttons();

        Tap(buttons[2]); // locked: nothing plays
        Assert.False(Voice.isPlaying);
        Tap(buttons[0]);
        Assert.True(InGameUIManager.Instance.m_replayMode);
        Assert.Equal("Recording1_1a", Voice.clip.name);
        Assert.True(buttons[0].m_playIcon.gameObject.activeSelf);
        // While a recording replays, the menu music is held at 0.2.
        Assert.Equal(0.2f, music.volume);
        Engine.Step(300);
        Assert.Equal("Recording1_1b", Voice.clip.name);

        Tap(buttons[1]); // another one stops the first and plays
        Assert.False(buttons[0].m_playIcon.gameObject.activeSelf);
        Assert.Equal("Recording1_2a", Voice.clip.name);
        Tap(buttons[1]); // pressed again: stopped
        Assert.False(Voice.isPlaying);
        Assert.False(buttons[1].m_playIcon.gameObject.activeSelf);

        // Played to its end (10 s): the icon goes off, the music comes back, and a press plays it again.
        Tap(buttons[0]);
        // Spans both clips, 4 s and 6 s, with a margin.
        Engine.Step(610);
        Assert.False(Voice.isPlaying);
        Assert.False(buttons[0].m_playIcon.gameObject.activeSelf);
        Assert.Equal(volume, music.volume);
        Tap(buttons[0]);
        Assert.True(Voice.isPlaying);

        Page.m_backButton.gameObject.SendMessage("OnClick"); // leaving the page stops it
        Engine.Step(60);
        Assert.False(Voice.isPlaying);
        Assert.False(InGameUIManager.Instance.m_replayMode);
    }
}

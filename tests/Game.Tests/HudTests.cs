/*
 * Drives the HUD through the test host's engine and asserts what it shows after a given number of
 * Engine.Step frames: notifications, the dialog queue with its subtitles and music ducking,
 * objectives, tutorial panels, GUI-drawn textures and labels, and in-world screens. The helpers at
 * the top build scene objects the way levels hold them and feed trigger entries to the player.
 * Each test then loads or starts a level, sets something off, steps frames and checks UI fields or
 * the GUI.drawn record. Tests that switch Application.platform rely on Dispose to set it back to
 * WindowsPlayer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The HUD: InGameUIManager (the NGUI prefab of example/), GUIController (the IMGUI layer), the dialog queue, in-world screens.
public class HudTests : TestHost, System.IDisposable
{
    /// <summary>
    /// Because the class lists IDisposable itself, the interface maps to this public method rather
    /// than to the host's, so xUnit runs it; it puts back the platform the tutorial test switches
    /// to iPhone, then runs the host's own teardown.
    /// </summary>
    public new void Dispose()
    {
        Application.platform = RuntimePlatform.WindowsPlayer;
        base.Dispose();
    }

    /// <summary>
    /// Returns what GUI.drawn holds of one kind: the label text for "Label" and the texture name
    /// for anything else, so Drawn("Texture") yields names such as "Black" or "Hurt" that the tests
    /// compare against.
    /// </summary>
    static string[] Drawn(string kind) { return GUI.drawn.Where(d => d.kind == kind).Select(d => d.kind == "Label" ? d.text : d.texture).ToArray(); }

    /// <summary>
    /// A 1x1 texture that matters only for its name, so a test can put it in place of a
    /// GUIController image and find it in Drawn("Texture").
    /// </summary>
    static Texture2D Named(string name) { return new Texture2D(1, 1, TextureFormat.RGB24, false) { name = name }; }

    static void Enter(GameObject trigger)
    {
        // Delivers a trigger entry to the player's object with the trigger's collider as the
        // argument; DontRequireReceiver keeps the call from failing if nothing handles it.
        Controls.Instance.gameObject.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
    }

    // A tutorial trigger of the level design (a child, as in a scene) that the player enters.
    static void EnterTutorial(string name)
    {
        GameObject trigger = Scenes.Child(Scenes.Child(null, "Tutorials"), name, typeof(BoxCollider));
        // Tagged before Enter, so the collider the player receives already carries the Tutorial
        // tag.
        trigger.tag = "Tutorial";
        Enter(trigger);
    }

    /// <summary>
    /// Makes a recording pickup under a parent tagged Collectibles; it is created inactive so its
    /// one dialog, named after the pickup, is set before SetActive turns it on.
    /// </summary>
    static GameObject Recording(string name)
    {
        GameObject collectibles = Scenes.Child(null, "Collectibles");
        collectibles.tag = "Collectibles";
        GameObject recording = Scenes.Inactive(collectibles, name, typeof(BoxCollider), typeof(Recording));
        recording.GetComponent<Recording>().dialogs = new[] { name };
        recording.SetActive(true);
        return recording;
    }

    // An in-world screen as its prefab holds it: the content that Screen_Show scales, a typed, formatted, localized label.
    static ScreenController BuildScreen()
    {
        // Created inactive so each test chooses how it turns on: by SetActive after the label text
        // is set, or by Activate.
        var screen = Scenes.Inactive(null, "Screen", typeof(ScreenController)).GetComponent<ScreenController>();
        GameObject content = Scenes.Child(screen.gameObject, "Content");
        screen.m_content = content.transform;
        screen.m_contentAnim = Scenes.Anim(content, "Screen_Show");
        GameObject label = Scenes.Child(content, "Label", typeof(UILabel), typeof(UILocalize), typeof(FormatLabel), typeof(TypewriterEffect));
        screen.m_typeWriter = label.GetComponent<TypewriterEffect>();
        return screen;
    }

    [Fact]
    public void ARecordingNotificationTypesItsCountOverFifteenInBlueAndFadesWithoutRestarting()
    {
        // With two recordings already counted, the first pickup makes three; the second pickup
        // comes while that notification is still up and must neither retype it nor extend it.
        LoadLevel(3);
        InGameUIManager ui = InGameUIManager.Instance;
        PlayerPrefs.SetInt("RecordingsPickedUp", 2);
        Enter(Recording("Recording1"));
        Engine.Step(10);
        Assert.True(ui.notificationPanel.gameObject.activeSelf);
        // The notification background takes this light blue, converted from Color32 to Color for
        // the comparison.
        Assert.Equal((Color)new Color32(88, 227, 255, 255), ui.notificationBackground.color);
        // Ten frames in, the text is still being typed: the full text, markup included, is 32
        // characters.
        Assert.True(ui.notificationLabel.text.Length < 20);
        Engine.Step(80);
        Enter(Recording("Recording2"));
        Engine.Step(30);
        // Still the first pickup's count, now fully typed, with NGUI colour markup around it; the
        // panel stays at full alpha.
        Assert.Equal("[AAFFFF]3/15 recordings found[-]", ui.notificationLabel.text);
        Assert.Equal(1f, ui.notificationPanel.alpha);
        Engine.Step(45); // 2.7 s after the first pickup
        // 165 frames after the first pickup the panel is off, so the second pickup did not restart
        // its timer.
        Assert.False(ui.notificationPanel.gameObject.activeSelf);
    }

    [Fact]
    public void DialogsPlayInTurnWithSubtitlesUnderLoweredMusicPauseAndGiveWayToAnInterruption()
    {
        InGameUIManager.dialogsPlayed = null; // a static list: lines heard in earlier tests would not play again
        PlayerPrefs.SetFloat("Music_Volume", 1f);
        LoadLevel(2); // Controls queues the chapter's opening lines through a DelayedDialog of 1 s
        InGameUIManager ui = InGameUIManager.Instance;
        AudioSource music = Controls.Instance.transform.FindChild("Music").GetComponent<AudioSource>();
        // The queued opening line waits in a scene object named after it until its delay runs out.
        Assert.NotNull(GameObject.Find("Delayed_WhatsThisPlace1"));
        Engine.Step(120);
        Assert.Equal("WhatsThisPlace1", ui.dialogController.clip.name);
        Assert.Equal("What is this place?", ui.subtitlesLabel.text);
        // Music saved at volume 1 is lowered to 0.2 while a line plays.
        Assert.Equal(0.2f, music.volume, 3);
        ui.PauseDialog(true);
        // While paused for 240 frames the subtitles go away; on resuming, the same clip carries on
        // rather than the next one.
        Engine.Step(240);
        Assert.False(ui.subtitlesObj.activeSelf);
        ui.PauseDialog(false);
        Assert.True(ui.dialogController.isPlaying);
        Assert.Equal("WhatsThisPlace1", ui.dialogController.clip.name);

        // A line that only a ReplayDialogHolder has interrupts the queue; a line already queued once does not come back.
        GameObject replays = Scenes.Inactive(null, "Replays", typeof(ReplayDialogHolder));
        // The holder preloads the interrupting clip, so the queue has it to play.
        replays.GetComponent<ReplayDialogHolder>().dialogsToPreLoad = new[] { Scenes.Sound("PlayerPacing1") };
        replays.SetActive(true);
        var talk = Scenes.Child(null, "Talk", typeof(DialogController)).GetComponent<DialogController>();
        talk.dialogToActivate = new[] { "PlayerPacing1" };
        talk.interrupt = true;
        talk.Activate();
        // Asked for in the same frame as the interruption; the assertions below show that the
        // interruption plays and that no line follows it.
        Controls.Instance.PlayDialog(new[] { "WhatsThisPlace2" });
        Engine.Step(30);
        Assert.Equal("PlayerPacing1", ui.dialogController.clip.name);
        Assert.Equal("Why am I walking in circles?", ui.subtitlesLabel.text);
        Engine.Step(40);
        Assert.False(ui.dialogController.isPlaying);
        Engine.Step(100); // restored a second after the last line, at 0.5 a second
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void WithoutDialogHoldersTheNextLineComesFromTheMenusCommonList()
    {
        StartMenu();
        InGameUIManager ui = InGameUIManager.Instance;
        ui.PlayDialog(new[] { "Donated1", "Donated2" }, 0f, true); // what a donation plays in the menu
        // Two frames after a zero delay the first line is already playing, and 240 frames later
        // the queue has moved on to the second.
        Engine.Step(2);
        Assert.Equal("Donated1", ui.dialogController.clip.name);
        Engine.Step(240);
        Assert.Equal("Donated2", ui.dialogController.clip.name);
    }

    [Fact]
    public void GUIControllersObjectivesShowTickAndReplaceEachOther()
    {
        LoadLevel(3);
        GUIController gui = GUIController.Instance;
        InGameUIManager ui = InGameUIManager.Instance;
        // Objectives are requested through GUIController and shown on InGameUIManager's widgets; a
        // new one appears unticked in currentObjectiveColor.
        gui.ActivateObjective("MoveForward");
        Engine.Step(60);
        Assert.True(ui.objectiveObject.activeSelf);
        // The objective key MoveForward is shown by its localized text.
        Assert.Equal("Move forward", ui.objectiveLabel.text);
        Assert.False(ui.objectiveCheckbox.value);
        Assert.Equal(ui.currentObjectiveColor, ui.objectiveLabel.color);
        gui.AccomplishObjective("MoveForward", "MoveCamera"); // ticks the one on screen and queues the next
        // Ticked at once, before any frame passes.
        Assert.True(ui.objectiveCheckbox.value);
        Engine.Step(210); // the first leaves 4.3 s after it came
        // 270 frames after the first objective came, the queued MoveCamera has taken its place,
        // unticked again.
        Assert.Equal("MoveCamera", gui.GetActiveObjective());
        Assert.False(ui.objectiveCheckbox.value);
        Engine.Step(260);
        // 260 frames later the panel hides, with no objective waiting.
        Assert.False(ui.objectiveObject.activeSelf);
        gui.ActivateObjective("FindAmmo"); // the previous one comes back ticked in its colour first
        Engine.Step(40);
        Assert.Equal("Look around", ui.objectiveLabel.text);
        // MoveCamera, whose text is "Look around", comes back ticked in accomplishedObjectiveColor
        // before FindAmmo replaces it 180 frames later.
        Assert.Equal(ui.accomplishedObjectiveColor, ui.objectiveLabel.color);
        Engine.Step(180);
        Assert.Equal("Find ammo", ui.objectiveLabel.text);
    }

    [Fact]
    public void AnObjectiveAskedForWhileAnotherIsOnlyTickedComesAfterIt()
    {
        LoadLevel(3);
        GUIController gui = GUIController.Instance;
        InGameUIManager ui = InGameUIManager.Instance;
        gui.AccomplishObjective("MoveForward", ""); // ticks it alone, with nothing to show next
        Engine.Step(30);
        // Asked for 30 frames into the tick, it waits for the tick to leave instead of replacing
        // it.
        gui.ActivateObjective("FindAmmo", false);
        Engine.Step(150); // the tick leaves 2.3 s after it came
        // 180 frames after the tick, the requested objective is on screen.
        Assert.True(ui.objectiveObject.activeSelf);
        Assert.Equal("Find ammo", ui.objectiveLabel.text);
    }

    [Fact]
    public void TutorialTriggersShowTheirPanelsTheBarsTheLayersAndTheJumpHelpOnATouchScreen()
    {
        // The jump help checked below is the touch-screen one, so the platform is switched before
        // the level continues.
        Application.platform = RuntimePlatform.IPhonePlayer;
        PlayerPrefsExtensions.SetBool("GPG_GameCenter_Accepted", false);
        ContinueInto(3, "Start");
        Engine.Step(60); // past the chapter title, which hides the health bar
        InGameUIManager ui = InGameUIManager.Instance;
        EnterTutorial("HealthBar");
        Engine.Step(60);
        // The tutorial panels sit in m_tutorials by index: 2 is health, 1 is jump, and 0 is the
        // taser, as a later test shows.
        TutorialController health = ui.m_tutorials[2], jump = ui.m_tutorials[1];
        Assert.StartsWith("This is your health", health.m_label.text);
        // The health tutorial also brings up the health bar, full.
        Assert.True(ui.healthObject.activeSelf);
        Assert.Equal(1f, ui.healthSlider.value);
        EnterTutorial("ShowJump");
        Engine.Step(90);
        // Entering ShowJump takes down the health tutorial together with its bar.
        Assert.False(health.gameObject.activeSelf);
        Assert.False(ui.healthObject.activeSelf);
        Assert.Equal("Tap the jump button to jump.", jump.m_label.text);
        EnterTutorial("RemoveJump");
        Engine.Step(20);
        Assert.False(jump.gameObject.activeSelf);
        // RemoveJump hides the jump tutorial, while the jump help panel stays fully visible.
        Assert.Equal(1f, ui.jumpHelpPanel.alpha);

        EnterTutorial("FirstGunSwitch");
        // The gun switch prompt and the camera layer texts are drawn by GUIController as IMGUI
        // labels, so they are looked for in GUI.drawn rather than on widgets.
        GUIController.Instance.ShowScreenLayer("Camera");
        ui.ShowFuelBar(true);
        Engine.Step(30);
        Assert.Contains("Shoot the switch to activate it.", Drawn("Label"));
        Assert.Contains("Looking around", Drawn("Label"));
        Assert.Contains("Slide your finger on the right side of the screen to look around.", Drawn("Label"));
        Assert.True(ui.fuelObject.activeSelf);
        Assert.Equal(1f, ui.fuelSlider.value);
    }

    [Fact]
    public void ALevelFadesInFromBlackTitlesItsChapterAndFlashesHurtAndHeal()
    {
        LoadLevel(2);
        GUIController gui = GUIController.Instance;
        // The fade image is renamed and the hurt and heal images are replaced with named textures
        // before the first frame, so Drawn("Texture") can tell them apart.
        gui.black.name = "Black";
        gui.hurtImage = Named("Hurt");
        gui.healImage = Named("Heal");
        Engine.Step(1);
        // The first frame draws the black screen; by frame 61 it has faded away and the chapter
        // title is drawn.
        Assert.Contains("Black", Drawn("Texture"));
        Engine.Step(60);
        Assert.DoesNotContain("Black", Drawn("Texture"));
        Assert.Contains("Chapter 2 - What Is This Place?", Drawn("Label"));
        Controls.Instance.DamageCharacter(10);
        Engine.Step(5);
        // Damage shows the hurt image 5 frames later, and it is gone 60 frames after that; healing
        // then shows the heal image in the same way.
        Assert.Contains("Hurt", Drawn("Texture"));
        Engine.Step(60);
        Assert.DoesNotContain("Hurt", Drawn("Texture"));
        Controls.Instance.HealCharacter(10);
        Engine.Step(5);
        Assert.Contains("Heal", Drawn("Texture"));
        // Fading out draws the black screen again within 120 frames.
        gui.StartScreenFadeOut();
        Engine.Step(120);
        Assert.Contains("Black", Drawn("Texture"));
    }

    [Fact]
    public void TheChapterTitleIsHeldOneSecondAtFullAlphaThenFades()
    {
        LoadLevel(2); // the title comes a second in and takes a second to fade in
        // At 205 frames the title is still up; 50 frames later no label is drawn at all.
        Engine.Step(205);
        Assert.Contains("Chapter 2 - What Is This Place?", Drawn("Label"));
        Engine.Step(50);
        Assert.Empty(Drawn("Label"));
    }

    [Fact]
    public void ATutorialShownAgainRightAfterItsHideStaysUp()
    {
        Scenes.Register();
        InGameUIManager ui = InGameUIManager.Instance;
        ui.ShowTutorial(InGameUIManager.Tutorials.TAZER);
        Engine.Step(30);
        ui.HideTutorial(InGameUIManager.Tutorials.TAZER);
        Engine.Step(3);
        // Shown again three frames after the hide; 30 frames later the panel must be active at
        // full alpha, so the earlier hide did not switch it off.
        ui.ShowTutorial(InGameUIManager.Tutorials.TAZER);
        Engine.Step(30);
        Assert.True(ui.m_tutorials[0].gameObject.activeSelf);
        Assert.Equal(1f, ui.m_tutorials[0].GetComponent<UIPanel>().alpha);
    }

    [Fact]
    public void AnInWorldScreenTypesItsFormattedTextShowsHidesAndTakesALocalizedText()
    {
        ScreenController screen = BuildScreen();
        UILabel label = screen.m_typeWriter.GetComponent<UILabel>();
        AnimationState show = screen.m_contentAnim["Screen_Show"];
        // The escaped backslash-n is the two characters backslash and n, which the shown text
        // turns into a real line break.
        label.text = "Door locked\\nFind the key";
        screen.gameObject.SetActive(true);
        Engine.Step(6);
        Assert.True(screen.m_contentAnim.IsPlaying("Screen_Show"));
        // Six frames after activation the typewriter has written two characters and Screen_Show is
        // playing.
        Assert.Equal("Do", label.text);
        Engine.Step(80);
        Assert.Equal("Door locked\nFind the key", label.text);
        screen.Deactivate();
        // Deactivate plays Screen_Show backwards at speed -1; Activate sets it forwards again.
        Assert.Equal(-1f, show.speed);
        screen.Activate();
        Assert.Equal(1f, show.speed);
        // The key HopeOk is localized and typed into the same label.
        screen.SetLocalizedText("HopeOk");
        Engine.Step(60);
        Assert.Equal("I hope you are OK.", label.text);
    }

    [Fact]
    public void ActivatingAnInactiveScreenShowsIt()
    {
        ScreenController screen = BuildScreen();
        // On an inactive screen, Activate turns the GameObject on as well as setting the show
        // animation forwards.
        screen.Activate();
        Assert.True(screen.gameObject.activeSelf);
        Assert.Equal(1f, screen.m_contentAnim["Screen_Show"].speed);
    }
}

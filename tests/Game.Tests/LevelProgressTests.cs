/*
 * Checks the player's progress as Controls runs it: checkpoints writing preferences, pickups and
 * their notifications, achievements and leaderboard entries, the end of a chapter, a teleporter,
 * the final ending, and the menu's new game and chapter entries. Each test sets preferences, loads
 * or continues a level, enters triggers built by the Level helpers, steps frames and reads
 * preferences, Controls state, notifications and what was drawn. The static achievement,
 * leaderboard and dialog records are cleared in the constructor so results from earlier tests do
 * not count, and the platform is reset on disposal.
 */
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using UnityEngine;
using Xunit;
using static Level;

// Controls runs the player's progress: checkpoints, pickups, the level's start and end.
public class LevelProgressTests : TestHost, System.IDisposable
{
    public LevelProgressTests()
    {
        UnifiedAchievement.unlocked.Clear();
        UnifiedLeaderboard.submitted.Clear();
        // dialogsPlayed can be null, since another test sets it so, hence the null-conditional
        // call.
        InGameUIManager.dialogsPlayed?.Clear();
    }

    void System.IDisposable.Dispose()
    {
        // Resets the platform that the chapter end test switches to Android.
        Application.platform = RuntimePlatform.WindowsPlayer;
        Dispose();
    }

    [Fact]
    public void ACheckpointSavesTheProgressAndTellsOnlyOfANewOne()
    {
        PlayerPrefs.SetString("Last_Checkpoint", "Room1");
        PlayerPrefs.SetString("NewGame", "Yes");
        PlayerPrefs.SetString("Has_Gun", "Yes");
        PlayerPrefs.SetInt("Current_Ammo", 3);
        PlayerPrefs.SetInt("TotalSecsPlayed", 100);
        LoadLevel(3);
        Controls player = Controls.Instance;
        // Holding the right button and clicking the left for two frames spends one of the three
        // saved rounds, as the saved ammo of 2 below shows.
        Engine.Step(90);
        Input.SetMouseButton(1, true);
        Engine.Step(20);
        Input.SetMouseButton(0, true);
        Engine.Step(2);
        Input.SetMouseButton(0, false);
        Input.SetMouseButton(1, false);

        // Room1 is already the last checkpoint: entering it again still saves, clearing NewGame,
        // but gives no checkpoint notification.
        Enter(Checkpoint("Room1", Vector3.zero));
        Engine.Step(100);
        Assert.Equal("No", PlayerPrefs.GetString("NewGame"));
        Assert.DoesNotContain(Localization.Get("Notification_Checkpoint"), Notice());
        // A BlowTorch placed in the level before the next checkpoint is saved by it as
        // Has_BlowTorch.
        Scenes.Child(GameObject.Find("LevelDesign"), "BlowTorch", typeof(BlowTorchCollectible));

        int seconds = player.totalSeconds;
        Enter(Checkpoint("Room2", Vector3.zero));
        Engine.Step(100);
        Assert.Contains(Localization.Get("Notification_Checkpoint"), Notice());
        Assert.Equal("Room2", PlayerPrefs.GetString("Last_Checkpoint"));
        Assert.Equal(3, PlayerPrefs.GetInt("Current_Level"));
        Assert.Equal(2, PlayerPrefs.GetInt("Current_Ammo"));
        // The play time saved at the checkpoint is the player's running total, which began from
        // the saved 100.
        Assert.True(seconds > 100);
        Assert.Equal(seconds, PlayerPrefs.GetInt("TotalSecsPlayed"));
        Assert.Equal("Yes", PlayerPrefs.GetString("Has_Gun"));
        Assert.Equal("Yes", PlayerPrefs.GetString("Has_BlowTorch"));
    }

    [Fact]
    public void TheEndUnlocksTheChapterAndLoadsTheNextOneWhereATeleporterLoadsItsLevel()
    {
        Application.platform = RuntimePlatform.Android;
        Cloud.Provider.Initialize();
        LoadLevel(2);

        // Entering the End volume unlocks the chapter's achievements and submits its leaderboard
        // entry at once; the next level loads after more than 170 and at most 190 frames, at its
        // Start checkpoint.
        Enter(Volume("End", "Checkpoint", GameObject.Find("LevelDesign/Checkpoints")));
        Assert.True(Achievements.chapter2Complete.IsUnlocked);
        Assert.True(Achievements.chapter2Perfect.IsUnlocked);
        Assert.Contains(UnifiedLeaderboard.submitted, s => s.Key == "LEADERBOARD_ID_CHAPTER2");
        Engine.Step(170);
        Assert.Equal(2, Application.loadedLevel);
        Engine.Step(20);
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal("Start", PlayerPrefs.GetString("Last_Checkpoint"));

        // Created inactive so its tag, Spawn child and levelToLoad are set before it turns on; the
        // name Level5 loads level index 5.
        GameObject teleporter = Scenes.Inactive(GameObject.Find("LevelDesign"), "Teleporter", typeof(BoxCollider), typeof(AudioSource), typeof(TeleporterController));
        teleporter.tag = "Teleporter";
        Scenes.Child(teleporter, "Spawn");
        teleporter.GetComponent<TeleporterController>().levelToLoad = "Level5";
        teleporter.SetActive(true);
        Enter(teleporter);
        Engine.Step(30);
        Assert.Equal(5, Application.loadedLevel);
    }

    [Fact]
    public void TheTreeEndingFinishesTheGameAndGoesBackToTheMenu()
    {
        ContinueInto(5, "Room1");
        Cloud.Provider.Initialize();
        // Cleared so that only calls made by this ending are checked.
        Handheld.calls.Clear();

        GameObject ending = new GameObject("Ending", typeof(FinalTreeKineController));
        var video = Scenes.Inactive(ending, "DeviceCamera", typeof(DeviceCameraController)).GetComponent<DeviceCameraController>();
        video.envCam = Scenes.Child(ending, "EndingCam", typeof(Camera)).GetComponent<Camera>();
        ending.GetComponent<FinalTreeKineController>().deviceCamController = video;
        // 150 frames after the slow fade-out the final movie plays, the finish flags are saved,
        // Current_Level is deleted and the ending achievement is unlocked; the menu, level 0,
        // loads after that.
        ending.GetComponent<FinalTreeKineController>().SlowFadeOut();
        Engine.Step(150);
        Assert.Contains("PlayFullScreenMovie Final_Video.mp4", Handheld.calls);
        Assert.True(PlayerPrefsExtensions.GetBool("Game_Finished"));
        Assert.True(PlayerPrefsExtensions.GetBool("TreeEnding_Finished"));
        Assert.False(PlayerPrefs.HasKey("Current_Level"));
        Assert.True(Achievements.treeEnding.IsUnlocked);
        StepUntilLevel(0);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void TheGunJetpackAndBlowtorchArePickedUpAndKeptAcrossAReload()
    {
        Cloud.Provider.Initialize();
        LoadLevel(3);
        Controls player = Controls.Instance;
        Volume("Gun", "Gun", Collectibles()).AddComponent<Gun>();
        Volume("JetPack", "JetPack", Collectibles()).AddComponent<JetPack>();
        Engine.Step();

        Enter(GameObject.Find("LevelDesign/Collectibles/Gun"));
        Enter(GameObject.Find("LevelDesign/Collectibles/JetPack"));
        Scenes.Child(GameObject.Find("LevelDesign"), "BlowTorch", typeof(BlowTorchCollectible));
        // After 220 frames each pickup has acted: the gun with one round and the Gun screen layer,
        // the jetpack with its pickup line, the blowtorch with its notification, and the three
        // achievements; the gun volume is removed.
        Engine.Step(220);
        Assert.True(player.GetGunStatus());
        Assert.Equal(1f, player.gunController.GetCurrentAmmo());
        Assert.Equal("Gun", player.guiController.GetActiveScreenLayer());
        Assert.Equal("Yes", PlayerPrefs.GetString("Has_JetPack"));
        Assert.Contains("JetPackPickup1", InGameUIManager.dialogsPlayed);
        Assert.True(player.hasBlowTorch);
        Assert.Contains(Localization.Get("Notification_BlowTorchAcquired"), Notice());
        Assert.Null(GameObject.Find("LevelDesign/Collectibles/Gun"));
        Assert.True(Achievements.taser.IsUnlocked && Achievements.jetpack.IsUnlocked && Achievements.blowtorch.IsUnlocked);

        // A checkpoint and then a kill zone force a reload from the saved state, after which all
        // three are still held.
        Enter(Checkpoint("Room2", Vector3.zero));
        Enter(Volume("KillZone", "Untagged"));
        UntilReloaded();
        Engine.Step(5);
        Assert.True(Controls.Instance.GetGunStatus());
        Assert.True(GameObject.Find("Character/PlayerContainer/Player/PlayerCamera/JetPack").activeSelf);
        Assert.True(Controls.Instance.hasBlowTorch);
    }

    [Fact]
    public void AmmoPacksRefillAndComeBackAndRecordingsAndWelliesAreKeptAsPickedUp()
    {
        Cloud.Provider.Initialize();
        PlayerPrefs.SetString("Has_Gun", "Yes");
        PlayerPrefs.SetInt("Current_Ammo", 0);
        LoadLevel(3);
        Controls player = Controls.Instance;
        GameObject[] packs = { AmmoPack(), AmmoPack() };
        Engine.Step();

        Enter(packs[0]);
        Enter(packs[1]);
        Engine.Step(60);
        // Both packs were entered, but from 0 rounds the first fills the gun to 6 and plays a
        // reload sound; the second stays, as the ammo is full.
        Assert.StartsWith("Reload", player.GetComponent<AudioSource>().clip.name);
        Assert.Equal(6f, player.gunController.GetCurrentAmmo());
        Assert.False(packs[0].activeSelf);
        Assert.True(packs[1].activeSelf);
        Assert.Contains(Localization.Get("Notification_AmmoFull"), Notice());
        // The used pack comes back within 560 frames.
        Engine.Step(560);
        Assert.True(packs[0].activeSelf);

        Enter(RecordingPickup());
        Enter(Volume("Wellies", "Untagged", Collectibles()).AddComponent<Wellies>().gameObject);
        Engine.Step(100);
        Assert.Equal(1, PlayerPrefs.GetInt("RecordingsPickedUp"));
        // One of 15 recordings adds 100/15, about 6.67, to the explorer achievement's progress.
        Assert.Contains(new System.Collections.Generic.KeyValuePair<string, double>("ACHIEVEMENT_ID_MASTER_EXPLORER", 100.0 / 15), UnifiedAchievement.increments);
        Assert.Contains("1/15 " + Localization.Get("Notification_RecordingCollected"), Notice());
        Assert.Equal("Yes", PlayerPrefs.GetString("WelliesPickedUp"));
        Assert.True(Achievements.gift.IsUnlocked);
        Assert.Null(GameObject.Find("LevelDesign/Collectibles/Wellies"));

        // After a reload, a recording and Wellies made again are removed within one frame, because
        // both were already picked up.
        Enter(Volume("KillZone", "Untagged"));
        UntilReloaded();
        GameObject again = RecordingPickup();
        Volume("Wellies", "Untagged", Collectibles()).AddComponent<Wellies>();
        Engine.Step();
        // Compared with == so that Unity's equality counts the destroyed recording as null.
        Assert.True(again == null);
        Assert.Null(GameObject.Find("LevelDesign/Collectibles/Wellies"));
    }

    [Fact]
    public void ANewGameOpensWithTheIntroAndThenTheChapterTitle()
    {
        StartMenu();
        // A new game loads level 1 with the intro camera animation, no player control and the
        // first line subtitled; the chapter title follows 420 frames later.
        Scenes.Click(ButtonController.Type.NEW_GAME);
        StepUntilLevel(1);
        Controls player = Controls.Instance;

        Assert.True(player.gameCamera.GetComponent<Animation>().IsPlaying("NewGameIntro"));
        Assert.False(player.canControl);
        Assert.Contains(GUI.drawn, d => d.text == Localization.Get("Dialog_0"));
        Assert.Equal("Dialog_0", InGameUIManager.Instance.dialogController.clip.name);
        Engine.Step(420);
        Assert.Contains(GUI.drawn, d => d.text == Localization.Get("Chapter1") + " - " + Localization.Get("Chapter1_Title"));
    }

    [Fact]
    public void ChapterFiveFromTheChaptersPageStartsWithTheBlowtorchInsteadOfTheGunAndTheJetpack()
    {
        // With the game marked finished, chapter 5 is then opened from the chapters page.
        PlayerPrefsExtensions.SetBool("Game_Finished", true);
        StartMenu();
        Scenes.Click(ButtonController.Type.CHAPTERS);
        Engine.Step(50);
        Scenes.Click(ButtonController.Type.CHAPTER_5);
        StepUntilLevel(5);
        Engine.Step(60);
        Controls player = Controls.Instance;

        // Starting there saves no gun and no jetpack but gives the blowtorch and hides the gun; it
        // also turns on soul effects, whose clone sits under the HUD camera's panel.
        Assert.Equal("No", PlayerPrefs.GetString("Has_Gun"));
        Assert.Equal("No", PlayerPrefs.GetString("Has_JetPack"));
        Assert.True(player.hasBlowTorch);
        Assert.False(player.gunController.gameObject.activeSelf);
        Assert.Equal("Yes", PlayerPrefs.GetString("SoulEffectsActive"));
        Assert.NotNull(InGameUIManager.Instance.transform.FindChild("Camera/Panel/SoulEffects(Clone)"));
        Assert.Contains("OpenWhiteDoor1", InGameUIManager.dialogsPlayed);
        Assert.Contains(GUI.drawn, d => d.text == Localization.Get("Chapter5") + " - " + Localization.Get("Chapter5_Title"));
    }

    // Pickups under the level's Collectibles parent.
    static GameObject Collectibles()
    {
        // Uses the level's Collectibles parent if the scene has one, and otherwise creates one
        // tagged Collectibles.
        return GameObject.Find("LevelDesign/Collectibles") ?? Volume("Collectibles", "Collectibles");
    }

    static GameObject AmmoPack()
    {
        // Tagged AmmoPack and given a mesh child; Ammo is added once both are in place.
        GameObject pack = Volume("AmmoPack", "AmmoPack", Collectibles());
        Scenes.Child(pack, "Mesh", typeof(MeshRenderer));
        pack.AddComponent<Ammo>();
        return pack;
    }

    static GameObject RecordingPickup()
    {
        // Created inactive so its one dialog is set before it turns on.
        GameObject recording = Scenes.Inactive(Collectibles(), "Recording", typeof(BoxCollider), typeof(Recording));
        recording.GetComponent<Recording>().dialogs = new[] { "Recording3_1" };
        recording.SetActive(true);
        return recording;
    }
}

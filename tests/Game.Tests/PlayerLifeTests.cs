/*
 * Exercises the player's health and death through Controls, and the reload that follows a death.
 * Direct damage calls and trigger volumes are used: health packs, a kill zone and a checkpoint.
 * The Level helpers build those volumes under LevelDesign the way a scene holds them, and deliver
 * OnTriggerEnter to the player by SendMessage instead of moving the capsule. The constructor
 * clears the unlocked achievements so each test sees only the unlocks it causes.
 */
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using UnityEngine;
using Xunit;
using static Level;

// Controls runs the player's life: damage and healing, death and the reload at the last checkpoint.
public class PlayerLifeTests : TestHost
{
    public PlayerLifeTests() { UnifiedAchievement.unlocked.Clear(); }

    [Fact]
    public void DamageHurtsAndShowsOnTheBarAndAHealthPackHealsOnlyBelowFull()
    {
        LoadLevel(2);
        Controls player = Controls.Instance;
        // A named 1x1 texture lets the hurt overlay be found among GUI.drawn by name.
        player.guiController.hurtImage = new Texture2D(1, 1, TextureFormat.RGB24, false) { name = "Blade" };

        // 30 damage from 100 leaves 70, and after 60 frames the bar reads 70 / 100 = 0.7.
        player.DamageCharacter(30);
        Engine.Step(5);
        Assert.Equal(70f, player.GetHp());
        Assert.Equal("Hurt", player.GetComponent<AudioSource>().clip.name);
        Assert.Contains(GUI.drawn, d => d.texture == "Blade");
        Engine.Step(60);
        Assert.Equal(0.7f, InGameUIManager.Instance.healthSlider.value, 3);

        // The pack sits under a Collectibles object; one frame lets its Health component start
        // before the player enters it.
        GameObject pack = Volume("HealthPack", "Health", Volume("Collectibles", "Collectibles"));
        pack.AddComponent<Health>();
        Engine.Step();
        Enter(pack);
        Engine.Step(100);
        Assert.Equal(100f, player.GetHp());
        // The pickup heals back to 100 and destroys the pack; Unity's overloaded == makes a
        // destroyed object compare equal to null.
        Assert.True(pack == null);
        Assert.Contains(Localization.Get("Notification_HealthCollected"), Notice());

        // The second pack reuses the Collectibles parent made above; at full health it is left in
        // place and the full notice shows.
        GameObject full = Volume("HealthPack", "Health", GameObject.Find("LevelDesign/Collectibles"));
        full.AddComponent<Health>();
        Engine.Step();
        Enter(full);
        Engine.Step(100);
        Assert.True(full != null);
        Assert.Contains(Localization.Get("Notification_HealthFull"), Notice());
    }

    [Fact]
    public void AtZeroHpThePlayerDiesOnceAndComesBackAtTheLastCheckpoint()
    {
        // Respawn dialog number 1 picks the dialog expected after respawn, and the provider is
        // initialized so the death can unlock its achievement.
        Controls.currentRespawnDialogNumber = 1;
        Cloud.Provider.Initialize();
        LoadLevel(2);
        Controls player = Controls.Instance;
        player.guiController.black.name = "Black";
        Enter(Checkpoint("Room3", new Vector3(5f, 0f, 5f)));

        // 150 then 10 damage leave hp at 0, and the death counts once: both counters read 1.
        player.DamageCharacter(150);
        player.DamageCharacter(10);
        Assert.Equal(0f, player.GetHp());
        Assert.False(player.GetAlive());
        Assert.Equal("Death", player.GetComponent<AudioSource>().clip.name);
        Assert.Equal(1, PlayerPrefs.GetInt("2_Deaths"));
        Assert.Equal(1, PlayerPrefs.GetInt("Total_Deaths"));
        Assert.True(Achievements.firstDeath.IsUnlocked);
        Engine.Step(80);
        Assert.Contains(GUI.drawn, d => d.texture == "Black");
        // 80 frames into the fade the old player is still the instance, so the level has not
        // reloaded yet.
        Assert.True(Controls.Instance == player);

        UntilReloaded();
        // The reload rebuilds the scene without the test's objects, so the checkpoint and the
        // respawn dialog clip are added again before the level's first frame runs.
        Checkpoint("Room3", new Vector3(5f, 0f, 5f));
        DialogHolder.Instance.dialogsToPreLoad = new[] { Scenes.Sound("RespawnDialog_Level2_1_Part1") };
        Engine.Step(10);
        // The character is placed on the Spawn child of the checkpoint entered before the death.
        Assert.Equal(new Vector3(5f, 0f, 5f), GameObject.Find("Character").transform.position);
        Assert.True(Controls.Instance.gameCamera.GetComponent<Animation>().IsPlaying("RespawnIntro"));
        Assert.Equal("RespawnDialog_Level2_1_Part1", InGameUIManager.Instance.dialogController.clip.name);
    }

    [Fact]
    public void AKillZoneKillsAtOnceAndTheDeathCountsOnce()
    {
        Cloud.Provider.Initialize();
        LoadLevel(2);
        Controls player = Controls.Instance;

        Enter(Volume("KillZone", "Untagged"));
        Assert.False(player.GetAlive());
        Assert.True(Achievements.lostInSpace.IsUnlocked);
        Assert.Equal(1, PlayerPrefs.GetInt("2_Deaths"));
        Assert.Equal(1, PlayerPrefs.GetInt("Total_Deaths"));
        // 92 frames after the death, level 2 has loaded again with a new Controls instance.
        Engine.Step(92);
        Assert.Equal(2, Application.loadedLevel);
        Assert.False(Controls.Instance == player);
    }
}

// The level's objects that the player meets, as a scene holds them, and the host's part in meeting them.
public static class Level
{
    // What the host does when the player's capsule enters a trigger volume.
    public static void Enter(GameObject trigger)
    {
        // DontRequireReceiver keeps the call quiet if nothing on the player handles the message.
        Controls.Instance.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
    }

    // A trigger volume of the level with a tag (under parent, else under LevelDesign).
    public static GameObject Volume(string name, string tag, GameObject parent = null)
    {
        // Scenes.Child makes the named child with a box collider, which is then made a trigger and
        // tagged.
        var go = Scenes.Child(parent ?? GameObject.Find("LevelDesign"), name, typeof(BoxCollider));
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.tag = tag;
        return go;
    }

    // A checkpoint of the level, under LevelDesign/Checkpoints, with its Spawn.
    public static GameObject Checkpoint(string name, Vector3 spawn)
    {
        GameObject checkpoint = Volume(name, "Checkpoint", GameObject.Find("LevelDesign/Checkpoints"));
        Scenes.Child(checkpoint, "Spawn").transform.position = spawn;
        return checkpoint;
    }

    // Runs frames until the level has been loaded again: its objects are built, its first frame has not run.
    public static void UntilReloaded()
    {
        Controls before = Controls.Instance;
        // Stops when Controls.Instance changes, which marks a new load, or after 600 frames.
        for (int i = 0; i < 600 && Controls.Instance == before; i++) Engine.Step();
    }

    public static string Notice() { return InGameUIManager.Instance.notificationLabel.text; }
}

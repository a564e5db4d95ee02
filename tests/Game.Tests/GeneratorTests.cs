/*
 * Plays the generator minigame from start to finish. The dead battery is pulled out, the jetpack's
 * screw is turned loose and dragged away, the cover is swiped off, and the jetpack battery is
 * dropped into the generator's slot. The test then checks the objective labels and the order of
 * the dialogs. Drag and Release feed NGUI-style messages, and Release aims UICamera.lastHit at the
 * object the drop should land on. Each step's success normally triggers the next through
 * animations, so the test sends those messages (BatteryRemoved, ScrewRemoved and so on) to the
 * root itself. Two smaller tests check how the screw turns on its own.
 */
using UnityEngine;
using Xunit;

// The generator minigame (ActivateGeneratorMinigame) with the jetpack's screw, cover and battery and the generator's batteries.
public class GeneratorTests : TestHost
{
    /// <summary>
    /// UICamera.lastHit is static and Release overwrites it, so every test starts with it cleared.
    /// </summary>
    public GeneratorTests() { UICamera.lastHit = default(RaycastHit); }

    // An objective label under the panel that tweens it in and out.
    static UILabel Objective(GameObject parent, string name)
    {
        return Scenes.Child(Scenes.Child(parent, name, typeof(TweenAlpha)), "Label", typeof(UILabel)).GetComponent<UILabel>();
    }

    // A panel shown by its scale tween when it is enabled.
    static GameObject Panel(GameObject parent, string name)
    {
        var panel = Scenes.Child(parent, name, typeof(TweenScale));
        panel.GetComponent<TweenScale>().from = Vector3.zero;
        panel.GetComponent<TweenScale>().duration = 0.25f;
        return panel;
    }

    /// <summary>
    /// Builds the screw with its minigame camera, audio, and the success objects for "loose" and
    /// "out".
    /// </summary>
    static JetpackScrew Screw(GameObject jetpack)
    {
        var screw = Scenes.Child(jetpack, "Screw", typeof(BoxCollider), typeof(AudioSource), typeof(JetpackScrew)).GetComponent<JetpackScrew>();
        screw.minigameCam = Scenes.Child(jetpack, "MinigameCamera", typeof(Camera)).GetComponent<Camera>();
        screw.sourceToPlayOn = screw.GetComponent<AudioSource>();
        screw.rotationSpeed = 6f;
        screw.requiredRotation = 5f;
        screw.success = Scenes.Inactive(jetpack, "ScrewLoose");
        screw.success2 = Scenes.Inactive(jetpack, "ScrewOut");
        screw.objectiveLabel = Objective(jetpack, "ScrewObjective");
        return screw;
    }

    // NGUI's drag: OnDrag with the pointer's move, once a frame.
    static void Drag(Component c, float dx, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            c.SendMessage("OnDrag", new Vector2(dx, 0f));
            Engine.Step();
        }
    }

    // NGUI's release: UICamera.lastHit is what lies under the pointer (over, or nothing).
    static void Release(Component c, GameObject over)
    {
        UICamera.lastHit = default(RaycastHit);
        // Casts from 5 units in front of the target along +z, so lastHit lands on the target's
        // collider unless another collider lies in the way.
        if (over != null) Physics.Raycast(new Ray(over.transform.position - Vector3.forward * 5f, Vector3.forward), out UICamera.lastHit);
        c.SendMessage("OnPress", false);
    }

    [Fact]
    public void TheGeneratorRestartsOnTheJetpackBatteryOnceTheDeadOneIsOutAndTheScrewAndCoverAreOff()
    {
        // Granting the jetpack and gun before the level loads gives the player the jetpack that
        // the battery step later takes away.
        PlayerPrefs.SetString("Has_JetPack", "Yes");
        PlayerPrefs.SetString("Has_Gun", "Yes");
        LoadLevel(2);
        var root = Scenes.Inactive(null, "GeneratorMinigame", typeof(AudioSource), typeof(ActivateGeneratorMinigame));
        Scenes.Anim(root, "ShowKeycodeMinigame");
        var game = root.GetComponent<ActivateGeneratorMinigame>();
        game.sourceToPlayOn = root.GetComponent<AudioSource>();
        game.clock = new GameObject("Clock");
        game.onWin = new[] { Scenes.Inactive(null, "Lights") };
        GameObject jetpack = game.jetpack = Panel(root, "Jetpack");
        GameObject generator = game.generator = Panel(root, "Generator");
        game.generatorMesh = Panel(root, "GeneratorMesh");
        game.generatorRestartInterface = Scenes.Child(root, "RestartInterface");
        game.jetpackObjectiveLabel = Objective(jetpack, "Objective");
        game.jetpackObjectiveLabel2 = Objective(jetpack, "Objective2");
        UILabel generatorObjective = Objective(generator, "Objective");

        var dead = Scenes.Child(generator, "DeadBattery", typeof(BoxCollider), typeof(AudioSource), typeof(BatteryObject)).GetComponent<BatteryObject>();
        dead.sourceToPlayOn = dead.GetComponent<AudioSource>();
        dead.success = Scenes.Inactive(generator, "BatteryOut");
        dead.objectiveLabel = generatorObjective;
        var slot = Scenes.Child(generator, "BatterySlot", typeof(BoxCollider), typeof(BatterySlot));
        // The slot sits 50 units to the right, which matches the single 50-unit drag of the
        // jetpack battery later on.
        slot.transform.localPosition = new Vector3(50f, 0f, 0f);

        JetpackScrew screw = Screw(jetpack);
        var screwSlot = Scenes.Child(jetpack, "ScrewSlot", typeof(BoxCollider));
        screwSlot.transform.localPosition = new Vector3(0f, 20f, 0f);
        var cover = game.jetpackCover = Scenes.Child(jetpack, "Cover", typeof(BoxCollider), typeof(JetpackCover)).GetComponent<JetpackCover>();
        cover.GetComponent<BoxCollider>().enabled = false;
        cover.amountToRemove = -100f;
        cover.arrows = Scenes.Inactive(jetpack, "Arrows");
        cover.success = Scenes.Inactive(jetpack, "CoverOff");
        cover.coverIcon = Scenes.Child(Scenes.Child(Scenes.Child(jetpack, "Icons"), "CoverRow"), "Icon", typeof(UISprite)).GetComponent<UISprite>();
        cover.objectiveLabel = game.jetpackObjectiveLabel;
        cover.generatorObjectiveLabel = generatorObjective;
        cover.screwSlot = screwSlot.transform;
        var battery = game.jetpackBattery = Scenes.Child(jetpack, "Battery", typeof(BoxCollider), typeof(UIDragObject), typeof(BatteryObject)).GetComponent<BatteryObject>();
        battery.isJetpackBattery = true;
        battery.batterySlot = slot;
        battery.success = Scenes.Inactive(generator, "BatteryIn");
        battery.objectiveLabel = generatorObjective;
        battery.activateGeneratorMinigame = game;

        game.Activate();
        // 485 steps let the panels' intro finish before the first press.
        Engine.Step(485);
        Assert.True(Controls.Instance.GetInMiniGame());
        dead.SendMessage("OnPress", true);
        // Releasing the dead battery over nothing removes it: within 20 steps it is destroyed and
        // "BatteryOut" is shown.
        Release(dead, null);
        Engine.Step(20);
        Assert.True(dead == null && dead.success.activeSelf);
        root.SendMessage("BatteryRemoved"); // the scenes' success animations send the next step's message
        Engine.Step(185);

        // Sixty frames of left drag loosen the screw, and then 225 steps after release the
        // objective reads RemoveScrew_Objective.
        Drag(screw, -10f, 60);
        screw.SendMessage("OnPress", false);
        Engine.Step(225);
        Assert.Equal(Localization.Get("RemoveScrew_Objective"), screw.objectiveLabel.text);
        screw.SendMessage("OnPress", true);
        Drag(screw, 600f, 10);
        // Dropping the screw back on its own slot returns it to the origin of its parent instead
        // of removing it.
        Release(screw, screwSlot);
        Engine.Step(10);
        Assert.Equal(Vector3.zero, screw.transform.localPosition);
        Drag(screw, 600f, 10);
        // Dropped anywhere else, the screw is destroyed and "ScrewOut" is shown.
        Release(screw, null);
        Engine.Step(20);
        Assert.True(screw == null && screw.success2.activeSelf);

        root.SendMessage("ScrewRemoved");
        Engine.Step(170);
        Assert.Equal(Localization.Get("RemoveCover_Objective"), game.jetpackObjectiveLabel.text);
        Assert.True(cover.arrows.activeSelf);
        // Three left drags of 600 swipe the cover off, and the generator's objective then moves on
        // to Generator_BatteryRemovedObjective.
        Drag(cover, -600f, 3);
        Engine.Step(155);
        Assert.Equal(Localization.Get("Generator_BatteryRemovedObjective"), generatorObjective.text);

        root.SendMessage("CoverRemoved");
        Engine.Step(65);
        battery.SendMessage("OnPress", true);
        // Picking up the jetpack battery takes away the player's jetpack and shows JetpackBroken.
        Assert.False(Controls.Instance.GetJetPackPosession());
        Assert.Equal(Localization.Get("JetpackBroken"), game.jetpackObjectiveLabel2.text);
        Drag(battery, 50f, 1);
        Release(battery, slot);
        Engine.Step(20);
        // Dropped on the slot, the battery is re-parented under it.
        Assert.True(battery.transform.parent == slot.transform && battery.success.activeSelf);

        root.SendMessage("BatteryReplaced");
        Engine.Step(65);
        Assert.True(game.generatorRestartInterface.activeSelf);
        root.SendMessage("GeneratorRestarted");
        Engine.Step(50);
        Assert.True(game.onWin[0].activeSelf);
        Assert.False(Controls.Instance.GetInMiniGame());
        Assert.True(game == null);
        // The last six dialogs played must be these, in this order, one for each step of the
        // minigame.
        Assert.Equal(new[] { "BatteryDead1", "BatteryRemoved1", "LeftyRighty1", "OpenUp1", "ReplaceBattery1", "RestartGenerator1" },
            InGameUIManager.dialogsPlayed.GetRange(InGameUIManager.dialogsPlayed.Count - 6, 6));
    }

    [Fact]
    public void AReleasedScrewSpringsBackAndLosesItsTurningClampedAtZero()
    {
        JetpackScrew screw = Screw(new GameObject("Jetpack"));
        Engine.Step();
        Drag(screw, -10f, 30);
        screw.SendMessage("OnPress", false);
        Engine.Step(120);
        // After release the screw's turning wears off again, and its scale settles between 1.05
        // and 1.15 instead of staying where the drag left it.
        Assert.InRange(screw.transform.localScale.x, 1.05f, 1.15f);
        Drag(screw, -10f, 1);
        // Because the earlier turning was lost, one more frame is not enough; the screw comes
        // loose only after the further 55 frames.
        Assert.False(screw.success.activeSelf);
        Drag(screw, -10f, 55);
        Assert.True(screw.success.activeSelf);
    }

    [Fact]
    public void TighteningTheScrewAtItsStartingSizeIsRefused()
    {
        JetpackScrew screw = Screw(new GameObject("Jetpack"));
        Engine.Step();
        // Right drags try to tighten the screw, and at its starting size they leave both its scale
        // and its rotation unchanged.
        Drag(screw, 10f, 10);
        Assert.Equal(Vector3.one, screw.transform.localScale);
        Assert.Equal(Quaternion.identity, screw.transform.rotation);
    }
}

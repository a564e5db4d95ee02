/*
 * Builds level mechanisms from the Kit helpers and the private builders below, mostly on top of
 * level 1. It drives them through the entry points the game uses (a switch's LaserHit, trigger
 * messages, Activate, AskForKineEvent) and checks positions, flags, labels, lights and animation
 * states after counted Engine.Step frames. Objects whose components need fields before they wake
 * are built inactive, filled in, then activated, and most tests step a couple of frames first so
 * start-up code runs before the event fires. The platform and lift traces below take 60 frames as
 * one second.
 */
using UnityEngine;
using Xunit;

// Platforms and lifts, the light puzzle, timers, objectives and the other level mechanisms.
public class MechanismTests : TestHost
{
    // A platform under a group object (as in a level), following a two-point waypoint loop.
    static MovingPlatformController Platform(string tag, Vector3 position, Vector3 firstStop, float wait, float speed)
    {
        // The platform goes under a fresh "Platforms" group object and takes the tag as its name;
        // callers activate it later, so the controller's fields below are in place first.
        GameObject go = Scenes.Inactive(new GameObject("Platforms"), tag, typeof(BoxCollider), typeof(AudioSource));
        go.tag = tag;
        go.transform.position = position;
        var platform = go.AddComponent<MovingPlatformController>();
        platform.movingPlatform = true;
        platform.movingSpeed = speed;
        // Kit.Waypoints returns the loop [firstStop, position], so the platform first heads for
        // firstStop and then back to where it started.
        platform.currentWaypoint = Kit.Waypoints(wait, firstStop, position)[0];
        return platform;
    }

    [Fact]
    public void ASwitchedOnPlatformCarriesThePlayerToItsWaypointAndWaitsThere()
    {
        LoadLevel(1);
        Transform player = Controls.Instance.transform;
        // The platform is centred under the player at y 0.1 and sized 4 by 4 below, so the player
        // stands on it when it moves.
        Vector3 start = new Vector3(player.position.x, 0.1f, player.position.z);
        MovingPlatformController platform = Platform("MovingPlatform", start, start + new Vector3(4f, 0f, 0f), 1f, 2f);
        platform.GetComponent<BoxCollider>().size = new Vector3(4f, 0.2f, 4f);
        platform.gameObject.SetActive(true);
        InterrupteurController sw = Kit.Switch(start + new Vector3(-5f, 1f, 0f), platform.gameObject);
        // Thirty frames let the player settle; the platform must stay put until its switch is
        // used.
        Engine.Step(30);
        float x = player.position.x;
        Assert.Equal(start, platform.transform.position);

        sw.LaserHit();
        Engine.Step(60);
        // After 60 frames at speed 2 the platform has covered about 2 of its 4 units, hence the
        // 1.5 to 2.5 range, and the player must have moved by the same amount to one decimal.
        Assert.InRange(platform.transform.position.x - start.x, 1.5f, 2.5f);
        Assert.Equal(x + platform.transform.position.x - start.x, player.position.x, 1);
        // 150 frames in all: the 4 units take 120 frames, so the platform now stands 30 frames
        // into its one-second wait, exactly on its waypoint.
        Engine.Step(90);
        Assert.Equal(start.x + 4f, platform.transform.position.x, 3);
        Assert.Equal(x + 4f, player.position.x, 1);
    }

    [Fact]
    public void APlatformAtTheSceneRootGoesOnToItsNextWaypoint()
    {
        LoadLevel(1);
        MovingPlatformController platform = Platform("MovingPlatform", new Vector3(20f, 0f, 20f), new Vector3(24f, 0f, 20f), 0f, 4f);
        // Detached from its group, so the platform has no parent.
        platform.transform.SetParent(null);
        platform.gameObject.SetActive(true);
        // Called directly, with no switch, to start the platform.
        platform.Activate();
        Engine.Step(90); // at its waypoint after 60 frames, then on its way back
        // Trace: 4 units at speed 4 reach x 24 after 60 frames; with no wait, the remaining 30
        // frames carry it about 2 units back, near x 22.
        Assert.InRange(platform.transform.position.x, 20.5f, 23.5f);
    }

    [Fact]
    public void ALiftArmsItsKillZonesByDirectionAndReArmsItsButtonOnArrival()
    {
        LoadLevel(1);
        // The lift starts at y 4 and goes down to y 0 at speed 4, one second each way.
        MovingPlatformController lift = Platform("Lift", new Vector3(10f, 4f, 10f), new Vector3(10f, 0f, 10f), 0f, 4f);
        // Both kill zones start off; the test expects "KillZone" armed going down and "KillZone2"
        // going up.
        GameObject down = Scenes.Child(lift.gameObject, "KillZone"), up = Scenes.Child(lift.gameObject, "KillZone2");
        down.SetActive(false);
        up.SetActive(false);
        InterrupteurController button = Kit.Switch(Vector3.zero, lift.gameObject);
        button.name = "Button";
        // Parented without keeping its world position, so the button keeps its zero local position
        // at the lift's origin and rides with it.
        button.transform.SetParent(lift.transform, false);
        lift.gameObject.SetActive(true);
        Engine.Step(2);

        button.LaserHit();
        Engine.Step(30);
        // Half a second down at speed 4 puts the lift near y 2; only the lower kill zone is on,
        // and the button is locked while the lift moves.
        Assert.True(down.activeSelf && !up.activeSelf && !button.canBeUsed);
        Assert.InRange(lift.transform.position.y, 1f, 3f);
        // 70 frames in all exceed the one-second trip, so the lift has arrived at y 0, re-armed
        // its button and shown its Icon again.
        Engine.Step(40);
        Assert.Equal(0f, lift.transform.position.y, 3);
        Assert.True(button.canBeUsed && button.transform.Find("Icon").gameObject.activeSelf);

        // The second press sends the lift back up, so now the upper kill zone is armed.
        button.LaserHit();
        Engine.Step(30);
        Assert.True(up.activeSelf);
        Assert.InRange(lift.transform.position.y, 1f, 3f);
    }

    [Fact]
    public void ATurnedMirrorBouncesTheLightLaserOntoASwitchWhichItUsesAfterItsDelay()
    {
        LoadLevel(1);
        Vector3 o = new Vector3(30f, 5f, 30f);
        GameObject emitter = Kit.At("LightLaser", o, typeof(LineRenderer), typeof(AudioSource), typeof(LightLaserController));
        emitter.tag = "Laser";
        // The beam leaves o diagonally in x and z and meets the mirror placed 5 units along each
        // axis.
        emitter.transform.rotation = Quaternion.LookRotation(new Vector3(1f, 0f, 1f));
        GameObject mirror = Kit.At("LightMirror", o + new Vector3(5f, 0f, 5f), typeof(BoxCollider), typeof(AudioSource), typeof(LightMirrorController));
        mirror.tag = "LightMirror";
        mirror.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.2f);
        mirror.GetComponent<LightMirrorController>().rotateSounds = new[] { Scenes.Sound("Rotate") };
        InterrupteurController mirrorSwitch = Kit.Switch(o + new Vector3(-5f, 0f, 0f), mirror);
        // The target sits where a reflection off the turned face leads: with the face looking
        // along x after a 90° turn, the beam from o+(5,0,5) goes toward −x, +z and crosses x = o.x
        // at o+(0,0,10). Unturned, the face looks along z and sends the beam toward +x, −z, away
        // from it.
        InterrupteurController target = Kit.Switch(o + new Vector3(0f, 0f, 9.9f));
        // Starts the emitter through the kine-event path with no delay.
        InterrupteurController.AskForKineEvent(emitter, 0f);
        Engine.Step(90);
        Assert.False(target.activated);

        mirrorSwitch.LaserHit();
        Engine.Step(60);
        // After 60 frames the mirror has turned to a yaw of 90°, yet the target is not used until
        // a further delay has passed.
        Assert.Equal(90f, mirror.transform.eulerAngles.y, 1);
        Assert.False(target.activated);
        Engine.Step(60);
        // Three line points: the emitter, the mirror hit and the target hit.
        Assert.Equal(3, emitter.GetComponent<LineRenderer>().positionCount);
        Assert.True(target.activated);
    }

    [Fact]
    public void TwoMirrorsFacingEachOtherEndTheLightLaserOnTheMirrorItLitFirst()
    {
        LoadLevel(1);
        Vector3 o = new Vector3(30f, 5f, 30f);
        GameObject emitter = Kit.At("LightLaser", o, typeof(LineRenderer), typeof(AudioSource), typeof(LightLaserController));
        // The beam runs along +x between two mirrors at x ±5, each thin in x, so they face each
        // other across the emitter.
        emitter.transform.rotation = Quaternion.LookRotation(Vector3.right);
        foreach (float x in new[] { 5f, -5f })
            Kit.At("LightMirror", o + new Vector3(x, 0f, 0f), typeof(BoxCollider), typeof(LightMirrorController)).GetComponent<BoxCollider>().size = new Vector3(0.2f, 2f, 2f);
        emitter.GetComponent<LightLaserController>().Activate();

        Engine.Step(2);
        // Four points: the emitter, the mirror at +5, the mirror at −5, then the mirror at +5
        // again, where the beam stops instead of bouncing on.
        Assert.Equal(4, emitter.GetComponent<LineRenderer>().positionCount);
    }

    [Fact]
    public void ATimerCountsDownOnItsLabelThenDeploysItsBridgeAndRearmsItsSwitchWhichRetractsItNextTime()
    {
        LoadLevel(1);
        GameObject bridge = Kit.At("Bridge", new Vector3(20f, 0f, 20f), typeof(BridgeController));
        bridge.tag = "Bridge";
        Animation clips = Scenes.Anim(bridge, "BridgeDeploy", "BridgeRetract");
        GameObject timer = Kit.At("Timer", new Vector3(18f, 2f, 20f));
        timer.tag = "Timer";
        // The countdown label is the "Text" child under "Counter".
        UILabel counter = Scenes.Child(Scenes.Child(timer, "Counter"), "Text", typeof(UILabel)).GetComponent<UILabel>();
        var script = timer.AddComponent<TimerScript>();
        script.delayTime = 3f;
        script.objectsToActivate = new[] { bridge };
        InterrupteurController sw = Kit.Switch(new Vector3(18f, 1f, 20f), timer);
        // Usable once, yet the timer re-arms it through reactivate below.
        sw.usableOnce = true;
        script.reactivate = sw.gameObject;
        Engine.Step(2);

        sw.LaserHit();
        // The label shows the full delay at once, before any frame runs.
        Assert.Equal("3", counter.text);
        Engine.Step(65);
        // After 65 frames, a little over a second, the count is 2, the switch stays locked and the
        // bridge has not started.
        Assert.Equal("2", counter.text);
        Assert.False(sw.canBeUsed || clips.isPlaying);
        // 185 frames in all pass the 3-second delay: the count reads 0, the bridge has deployed
        // and the timer has re-armed the switch.
        Engine.Step(120);
        Assert.Equal("0", counter.text);
        Assert.True(bridge.GetComponent<BridgeController>().deployed && clips.IsPlaying("BridgeDeploy") && sw.canBeUsed);

        // The next use runs the same countdown and this time retracts the bridge.
        sw.LaserHit();
        Engine.Step(185);
        Assert.True(!bridge.GetComponent<BridgeController>().deployed && clips.IsPlaying("BridgeRetract"));
    }

    /// <summary>
    /// A tagged objective showing objective and following previous, with no plates until a caller
    /// sets them.
    /// </summary>
    static ObjectiveController Objective(string objective, string previous)
    {
        GameObject go = Kit.At("Objective", new Vector3(0f, 5f, 20f));
        go.tag = "Objective";
        var o = go.AddComponent<ObjectiveController>();
        o.objective = objective;
        o.previousObjective = previous;
        o.BlocSwitchs = new GameObject[0];
        return o;
    }

    [Fact]
    public void ObjectivesAreShownOnTheirPlatesThenReplacedOnATriggerThenTickedByASwitch()
    {
        LoadLevel(1);
        UILabel label = InGameUIManager.Instance.objectiveLabel;
        UIToggle box = InGameUIManager.Instance.objectiveCheckbox;
        // Three steps of one chain: the first shows "FindLab" with nothing before it, the second
        // follows "FindLab" with "OpenDoor", and the third names no objective and only follows
        // "OpenDoor".
        ObjectiveController show = Objective("FindLab", ""), replace = Objective("OpenDoor", "FindLab"), tick = Objective("", "OpenDoor");
        show.BlocSwitchs = new[] { Kit.Plate(new Vector3(5f, 0f, 20f), show.gameObject) };
        Collider trigger = Kit.Trigger(new Vector3(0f, 1f, 5f), replace.gameObject);
        InterrupteurController sw = Kit.Switch(new Vector3(5f, 1f, 5f), tick.gameObject);
        Engine.Step(2);

        // A cube landing on the plate shows the first objective, unticked.
        Kit.Enter(show.BlocSwitchs[0], Kit.Cube());
        Engine.Step(60);
        Assert.True(label.text == "FindLab" && !box.value);
        Engine.Step(240);
        Kit.Enter(Controls.Instance.gameObject, trigger);
        Engine.Step(60);
        // The trigger first ticks the objective it follows while that text is still shown; only
        // 120 frames later does the new text replace it, unticked.
        Assert.True(label.text == "FindLab" && box.value);
        Engine.Step(120);
        Assert.True(label.text == "OpenDoor" && !box.value);
        Engine.Step(240);
        // The last controller's objective is empty, so the switch only ticks "OpenDoor" and the
        // label keeps that text.
        sw.LaserHit();
        Engine.Step(60);
        Assert.True(label.text == "OpenDoor" && box.value);
    }

    // A realtime lamp, built inactive: its light and lit mesh, its turn-on clip and the trigger that the player walks through.
    static GameObject Lamp(string name, string clip, Vector3 position)
    {
        GameObject go = Scenes.Inactive(null, name, typeof(AudioSource));
        go.transform.position = position;
        Scenes.Anim(go, clip);
        // The Light and its MeshRenderer sit under "Mesh", where GetComponentInChildren finds
        // them.
        Scenes.Child(Scenes.Child(go, "Mesh"), "Light", typeof(MeshRenderer), typeof(Light));
        Scenes.Child(go, "ActivateTrigger", typeof(BoxCollider));
        return go;
    }

    [Fact]
    public void RealtimeLampsToggleAsThePlayerWalksThroughTheirTriggersAndLightningFollowsItsSwitch()
    {
        LoadLevel(1);
        Material on = new Material(), off = new Material();
        GameObject ceilingLamp = Lamp("CeilingLight_Realtime", "CeilingLight_TurnOn", new Vector3(0f, 3f, 10f));
        var ceiling = ceilingLamp.AddComponent<RealtimeCeilingLight>();
        ceiling.idleAnim = "";
        ceiling.onMaterial = on;
        ceiling.offMaterial = off;
        GameObject wallLamp = Lamp("AppliqueMurale_Realtime", "AppliqueMurale_TurnOn", new Vector3(3f, 2f, 10f));
        var wall = wallLamp.AddComponent<RealtimeAppliqueMurale>();
        wall.onMaterial = on;
        wall.offMaterial = off;
        // Activated only after their controllers and materials are set.
        ceilingLamp.SetActive(true);
        wallLamp.SetActive(true);
        GameObject lightning = Kit.At("Lightning", new Vector3(0f, 10f, 20f), typeof(MeshRenderer), typeof(LightningController));
        InterrupteurController sw = Kit.Switch(new Vector3(5f, 1f, 5f));
        // One MONO_Messenger for each state of the switch, both aimed at the lightning: switching
        // on sends "Activate", switching off sends "Deactivate".
        sw.messagesOnActivate = new[] { sw.gameObject.AddComponent<MONO_Messenger>() };
        sw.messagesOnDeactivate = new[] { sw.gameObject.AddComponent<MONO_Messenger>() };
        sw.messagesOnActivate[0].target = sw.messagesOnDeactivate[0].target = lightning;
        sw.messagesOnActivate[0].methodName = "Activate";
        sw.messagesOnDeactivate[0].methodName = "Deactivate";
        // The lightning starts hidden, so the first switch use must show it.
        lightning.GetComponent<Renderer>().enabled = false;
        Engine.Step(2);
        Assert.False(ceilingLamp.GetComponentInChildren<Light>().enabled || wallLamp.GetComponentInChildren<Light>().enabled);

        foreach (GameObject lamp in new[] { ceilingLamp, wallLamp })
        {
            Collider trigger = lamp.transform.Find("ActivateTrigger").GetComponent<Collider>();
            Kit.Enter(Controls.Instance.gameObject, trigger);
            Engine.Step(5);
            // Within five frames of entering, the light is on, the turn-on clip plays and the mesh
            // wears the on material.
            Assert.True(lamp.GetComponentInChildren<Light>().enabled && lamp.GetComponent<Animation>().isPlaying);
            Assert.Same(on, lamp.GetComponentInChildren<MeshRenderer>().sharedMaterial);
            Kit.Exit(Controls.Instance.gameObject, trigger);
            // Leaving turns the light and material back at once, with no frame step.
            Assert.False(lamp.GetComponentInChildren<Light>().enabled);
            Assert.Same(off, lamp.GetComponentInChildren<MeshRenderer>().sharedMaterial);
        }

        // Each LaserHit acts at once: the first shows the lightning, the second hides it again.
        sw.LaserHit();
        Assert.True(lightning.GetComponent<Renderer>().enabled);
        sw.LaserHit();
        Assert.False(lightning.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void APlateWindsItsAnimationForwardAndBackAndStartsItsAnimator()
    {
        LoadLevel(1);
        GameObject gate = Kit.At("Gate", new Vector3(10f, 0f, 20f));
        Animation anim = Scenes.Anim(gate, "Raise");
        GameObject robot = Kit.At("Robot", new Vector3(12f, 0f, 20f), typeof(Animator), typeof(PlayAnimation));
        // The gate plays Raise through its PlayAnimation; the robot's PlayAnimation has no clip,
        // and the plate must still enable the robot's Animator.
        gate.AddComponent<PlayAnimation>().clipToPlay = anim.GetClip("Raise");
        GameObject plate = Kit.Plate(new Vector3(10f, 0f, 18f), gate, robot);
        Collider cube = Kit.Cube();
        Engine.Step(2);
        Assert.False(anim.isPlaying || robot.GetComponent<Animator>().enabled);

        Kit.Enter(plate, cube);
        Engine.Step(30);
        Assert.True(anim.IsPlaying("Raise") && anim["Raise"].speed > 0f && robot.GetComponent<Animator>().enabled);
        // Leaving the plate keeps the clip playing, now with negative speed, so it winds back from
        // where it was.
        Kit.Exit(plate, cube);
        Engine.Step(10);
        Assert.True(anim.IsPlaying("Raise") && anim["Raise"].speed < 0f);
        Assert.InRange(anim["Raise"].time, 0.7f, 0.9f);
    }

    [Fact]
    public void FallingTilesOpenTheirDoorStartTheMusicAndDropOneTileASecond()
    {
        var tiles = Kit.At("FallingTiles", Vector3.zero, typeof(AudioSource), typeof(FallingTilesController)).GetComponent<FallingTilesController>();
        // Nothing else refers to it; Unity's == null is true once an object is destroyed, which
        // the first check relies on.
        GameObject pupitre = new GameObject("PupitrePandora");
        tiles.m_startDelay = 0.5f;
        tiles.musicSource = tiles.GetComponent<AudioSource>();
        // A 60-second music clip played through the tiles' own AudioSource.
        tiles.dynamicMusic = Scenes.Sound("DynamicMusic", 60f);
        tiles.startDoor = Scenes.Anim(new GameObject("StartDoor"), "Open");
        tiles.startDoor.clip = tiles.startDoor.GetClip("Open");
        // The door and tiles hold their clips without playing them automatically, so only the
        // sequence starts them.
        tiles.startDoor.playAutomatically = false;
        tiles.m_animationsToPlay = new Animation[3];
        for (int i = 0; i < 3; i++)
        {
            tiles.m_animationsToPlay[i] = Scenes.Anim(new GameObject("Tile" + i), "Fall");
            tiles.m_animationsToPlay[i].clip = tiles.m_animationsToPlay[i].GetClip("Fall");
            tiles.m_animationsToPlay[i].playAutomatically = false;
        }

        // No level is loaded; the tiles are started directly with no delay.
        InterrupteurController.AskForKineEvent(tiles.gameObject, 0f);
        Engine.Step(35);
        // 35 frames pass the 0.5 s start delay: the door opens and the first tile falls while the
        // second stays in place.
        Assert.True(pupitre == null && tiles.startDoor.isPlaying && tiles.m_animationsToPlay[0].isPlaying && !tiles.m_animationsToPlay[1].isPlaying);
        Assert.True(tiles.musicSource.isPlaying && tiles.musicSource.clip == tiles.dynamicMusic);
        Assert.False(InGameUIManager.m_reduceVolumeDuringDialogs);
        Engine.Step(60);
        // One second later the second tile falls, the third not yet.
        Assert.True(tiles.m_animationsToPlay[1].isPlaying && !tiles.m_animationsToPlay[2].isPlaying);
        Engine.Step(120);
        // 215 frames in all, about 3.6 s: dialogs lower the volume again.
        Assert.True(InGameUIManager.m_reduceVolumeDuringDialogs);
    }

    [Fact]
    public void ATeleporterFadesTheScreenAndMovesThePlayerToItsSpawnOnItsAxes()
    {
        LoadLevel(1);
        // A teleporter under a group object, built inactive and activated once its controller is
        // set.
        GameObject teleporter = Scenes.Inactive(new GameObject("Teleporters"), "Teleporter", typeof(BoxCollider), typeof(AudioSource));
        teleporter.tag = "Teleporter";
        teleporter.transform.position = new Vector3(0f, 1f, 3f);
        // With only x and z chosen below, the spawn's height of 20 must not be copied.
        Scenes.Child(teleporter, "Spawn").transform.position = new Vector3(40f, 20f, 50f);
        var script = teleporter.AddComponent<TeleporterController>();
        script.x = script.z = true;
        teleporter.SetActive(true);
        Transform player = Controls.Instance.transform;
        // 150 frames let the player settle so its height can be recorded.
        Engine.Step(150);
        float y = player.position.y;
        // A screen-sized texture drawn through GUI stands for the black fade.
        System.Func<bool> black = () => GUI.drawn.Exists(d => d.kind == "Texture" && d.rect.width == Screen.width && d.rect.height == Screen.height);
        Assert.False(black());

        Kit.Enter(player.gameObject, teleporter.GetComponent<Collider>());
        Engine.Step(20);
        Assert.True(black());
        // Twenty frames in, the screen is black but the player has not yet moved.
        Assert.True(player.position.x < 1f);
        Engine.Step(10);
        Assert.Equal(new Vector2(40f, 50f), new Vector2(player.position.x, player.position.z));
        // Ten frames later x and z match the spawn while y keeps its old value.
        Assert.Equal(y, player.position.y, 1);
    }

    [Fact]
    public void WalkingOffAnAutoPathTileBuildsTheNextTileJoinedToIt()
    {
        LoadLevel(1);
        // A ground tile loaded from Resources, placed away from the level's content.
        GameObject first = (GameObject)Object.Instantiate(Resources.Load("GroundPurWhite"), new Vector3(40f, 0f, 40f), Quaternion.identity);

        // Entering the tile's "Right" edge trigger stands for walking off it that way.
        Kit.Enter(Controls.Instance.gameObject, first.transform.Find("Right").GetComponent<Collider>());
        Engine.Step(1);
        // The new tile is the AutoPath other than the first.
        GameObject next = System.Array.Find((AutoPath[])Object.FindObjectsOfType(typeof(AutoPath)), p => p.gameObject != first).gameObject;
        Assert.Equal(new Vector3(40f, 0f, 42.1f), next.transform.position);
        // The shared edge's triggers go off on both tiles, while the new tile's outer edges stay
        // live.
        Assert.False(first.transform.Find("Right").gameObject.activeSelf || next.transform.Find("Left").gameObject.activeSelf);
        Assert.True(next.transform.Find("Right").gameObject.activeSelf && next.transform.Find("Front").gameObject.activeSelf);
    }

    [Fact]
    public void APcOnlyObjectHidesItselfAfterItsDelayOnMobileAtTheLowestLightingLevel()
    {
        // Lighting mode 0 on Android is the case where PC-only objects hide.
        PlayerPrefs.SetInt("LightingMode", 0);
        Application.platform = RuntimePlatform.Android;
        try
        {
            GameObject reflections = Scenes.Inactive(null, "Reflections", typeof(DeactivateOnStart));
            reflections.GetComponent<DeactivateOnStart>().leaveForPc = true;
            reflections.GetComponent<DeactivateOnStart>().delay = 0.5f;
            reflections.SetActive(true);
            // 25 frames fall short of the 0.5 s delay; 35 frames in all pass it.
            Engine.Step(25);
            Assert.True(reflections.activeSelf);
            Engine.Step(10);
            Assert.False(reflections.activeSelf);
        }
        finally { Application.platform = RuntimePlatform.WindowsPlayer; }
    }
}

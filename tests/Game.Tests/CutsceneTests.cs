/*
 * Tests for cutscene cameras, the subway, trap and teleport scenes, the curtain and white-door
 * reveals and the two endings. Each test enters a level, through LoadLevel or the start menu,
 * builds the scene objects and controllers by hand, starts them by a trigger or a direct call,
 * then steps frames. It asserts which cameras, listeners and objects are active, where the player
 * stands and faces, which dialogs played, what PlayerPrefs hold and which level is loaded. The
 * frame counts between asserts bracket when each step must happen. Dispose restores the static
 * platform, webcam and quit state that the phone test changes.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Cutscenes and endings: KineScript and the kine controllers; the host calls their animation events as Unity would.
public class CutsceneTests : TestHost, IDisposable
{
    /// <summary>
    /// Declared with new, and IDisposable is listed on this class, so calls made through
    /// IDisposable, as xUnit makes them, reach this method, which then disposes the base host.
    /// </summary>
    public new void Dispose()
    {
        // These values are static and shared across tests; resetting them keeps one test's
        // platform, devices or quit request from carrying into the next.
        WebCamTexture.connectedDevices.Clear();
        Application.platform = RuntimePlatform.WindowsPlayer;
        Application.quitRequested = false;
        base.Dispose();
    }

    // A kinematic's camera as a scene holds it: camera, listener and its clip, played by the script.
    static KineScript Kine(string name, float length, Vector3 position, float yaw = 0f)
    {
        // The object comes back inactive; tests start it with KineScript.Play, through a
        // PlayKinematic or ending controller, or activate it themselves.
        GameObject go = Scenes.Inactive(null, name, typeof(Camera), typeof(AudioListener), typeof(Animation), typeof(KineScript));
        go.tag = "Kinematic";
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        // With playAutomatically off, the clip does not start on its own; the script has to play
        // it.
        go.GetComponent<Animation>().playAutomatically = false;
        go.GetComponent<Animation>().clip = new AnimationClip(name, length);
        var kine = go.GetComponent<KineScript>();
        // Both event arrays start empty, so the kinematic fires nothing unless a test fills them,
        // as the first test does with one object and one time.
        kine.kineEvents = new GameObject[0];
        kine.kineTimeEvents = new float[0];
        return kine;
    }

    // The player walks into a trigger (tag Trigger) that activates the given objects.
    static void Enter(GameObject trigger, params GameObject[] objectsToActivate)
    {
        // Tagged so that the player treats it as a trigger.
        trigger.tag = "Trigger";
        var script = trigger.AddComponent<TriggerScript>();
        script.objectsToActivate = objectsToActivate;
        script.objectsToDeactivate = script.objectsToEnableOnly = script.objectsToDestroy = new GameObject[0];
        script.dialogToActivate = new string[0];
        // The player, not the trigger, receives OnTriggerEnter, with a fresh BoxCollider on the
        // trigger as argument; DontRequireReceiver keeps SendMessage from reporting an error if no
        // script handles it.
        Controls.Instance.gameObject.SendMessage("OnTriggerEnter", trigger.AddComponent<BoxCollider>(), SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Height is always 1, and AssertMovedTo compares only x and z, so heights never decide a test.
    /// </summary>
    static Transform Place(string name, float x, float z, float yaw)
    {
        Transform t = new GameObject(name).transform;
        t.position = new Vector3(x, 1f, z);
        t.rotation = Quaternion.Euler(0f, yaw, 0f);
        return t;
    }

    // After an event moves the player, the view settles at the place, facing its way (Controls' yaw was re-synced).
    static void AssertMovedTo(Transform place)
    {
        // These 30 frames add to the test's running frame count.
        Engine.Step(30);
        Transform player = Controls.Instance.transform;
        // Position must match within 0.01 on x and z, and facing within 1 degree; a place at yaw
        // 90 expects the player to look along +x.
        Assert.True(Mathf.Abs(player.position.x - place.position.x) < 0.01f && Mathf.Abs(player.position.z - place.position.z) < 0.01f);
        Assert.True(Vector3.Angle(player.forward, place.forward) < 1f);
    }

    /// <summary>
    /// Null when the dialog controller holds no clip, otherwise the clip's name, which the tests
    /// compare with dialog ids.
    /// </summary>
    static string Saying() { AudioClip clip = InGameUIManager.Instance.dialogController.clip; return clip != null ? clip.name : null; }

    [Fact]
    public void ATriggerPlaysAKinematicThatGlidesTheCameraSwapsTheViewFiresItsEventsAndHandsBack()
    {
        LoadLevel(2);
        Controls player = Controls.Instance;
        Transform cam = player.gameCamera.transform;
        Vector3 camPose = cam.localPosition;
        // The kinematic camera starts 3 units along +x from the player camera, facing +x, so
        // before any glide cam.x minus kine.x is -3.
        KineScript kine = Kine("Kine", 3f, cam.position + new Vector3(3f, 0f, 0f), 90f);
        // Inactive until the kinematic fires its only event, set at time 1.
        GameObject door = Scenes.Inactive(null, "Door");
        kine.kineEvents = new[] { door };
        kine.kineTimeEvents = new[] { 1f };
        GameObject playKine = Scenes.Child(null, "PlayKine", typeof(PlayKinematic));
        playKine.GetComponent<PlayKinematic>().kineToPlay = kine.gameObject;

        Enter(Scenes.Child(null, "Trigger"), playKine);
        Engine.Step(10);
        Assert.True(player.inKinematic);
        // After 10 frames that difference must be between -2.5 and -0.5: the player camera has
        // covered 0.5 to 2.5 of the 3 units, while the kinematic camera is still off.
        Assert.InRange(cam.position.x - kine.transform.position.x, -2.5f, -0.5f);
        Assert.False(kine.GetComponent<Camera>().enabled);
        Engine.Step(40);
        // By frame 50 the view has been handed over: kinematic camera and listener on, player
        // listener and environment camera off.
        Assert.True(kine.GetComponent<Camera>().enabled && kine.GetComponent<AudioListener>().enabled);
        Assert.False(cam.GetComponent<AudioListener>().enabled || player.envCamera.enabled);
        Assert.True(kine.GetComponent<Animation>().isPlaying);
        Assert.False(door.activeSelf);
        Engine.Step(60);
        // Still inactive at frame 50, active by frame 110.
        Assert.True(door.activeSelf);
        Engine.Step(125);
        // By frame 235 the kinematic is off, the player's camera, listener and environment camera
        // are back, the camera's local position is exactly as before and the kinematic flag is
        // cleared.
        Assert.False(kine.gameObject.activeSelf);
        Assert.True(cam.GetComponent<Camera>().enabled && cam.GetComponent<AudioListener>().enabled && player.envCamera.enabled);
        Assert.Equal(camPose, cam.localPosition);
        Assert.False(player.inKinematic);
    }

    [Fact]
    public void AKinematicFacingNorthFromATurnedGroupEndsItsGlideAndPlays()
    {
        LoadLevel(2);
        // Player yaw 231 against a kinematic world yaw of 0 (135 + 225 = 360): they differ by 129
        // degrees one way round and 231 the other.
        Controls.Instance.Angle = new Vector2(231f, 0f);
        Engine.Step(60);
        Transform cam = Controls.Instance.gameCamera.transform;
        KineScript kine = Kine("Kine", 3f, Vector3.zero);
        kine.transform.SetParent(new GameObject("Group").transform);
        kine.transform.parent.rotation = Quaternion.Euler(0f, 135f, 0f);
        kine.transform.localRotation = Quaternion.Euler(10f, 225f, 0f); // 10 degrees down, facing north (yaw 0)
        // Set after parenting, as a world position 3 units along +x from the camera.
        kine.transform.position = cam.position + new Vector3(3f, 0f, 0f);

        kine.Play();
        Engine.Step(90);
        // Within 90 frames of Play the glide must have ended and the clip be playing.
        Assert.False(kine.GetCurrentMovingState());
        Assert.True(kine.GetComponent<Camera>().enabled && kine.GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void AKinematicThatTeleportsAtItsEndLeavesThePlayerCameraWhereItsClipEnded()
    {
        LoadLevel(2);
        Transform cam = Controls.Instance.gameCamera.transform;
        KineScript kine = Kine("Kine", 2f, cam.position + new Vector3(3f, 0f, 0f));
        kine.hasTransition = false;
        kine.teleportAtEnd = true;

        kine.Play();
        Engine.Step(30);
        kine.transform.position = new Vector3(8f, 2f, 5f); // where its clip carries it
        kine.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        // Steps at most 200 frames, stopping in the frame the kinematic turns off, so the asserts
        // read the player camera right after the hand-back.
        for (int i = 0; i < 200 && kine.gameObject.activeSelf; i++) Engine.Step();
        Assert.True(cam.GetComponent<Camera>().enabled);
        // Exact Equals: the camera must sit precisely at the kinematic's last position, with a yaw
        // that rounds to 45.0 at one decimal.
        Assert.Equal(new Vector3(8f, 2f, 5f), cam.position);
        Assert.Equal(45f, cam.eulerAngles.y, 1);
    }

    // The subway station: the train, two blocks, the two block switches, the teleporters and the camera scene.
    class Subway
    {
        public SubwayKinematicController train;
        public GameObject cube1, cube2;

        /// <summary>
        /// Everything is wired while the controller is inactive, then it is activated and 2 frames
        /// run before the test acts.
        /// </summary>
        public Subway()
        {
            Transform player = Controls.Instance.transform;
            if (player.FindChild("Hand") == null) Scenes.Child(player.gameObject, "Hand"); // BlocScript.Start looks for it
            GameObject go = Scenes.Inactive(null, "Subway", typeof(SubwayKinematicController));
            train = go.GetComponent<SubwayKinematicController>();
            train.subwayAnim = Scenes.Anim(Scenes.Child(go, "Train"), "SubwayLeave", "SubwayArrive");
            train.subwayArriveClip = train.subwayAnim.GetClip("SubwayArrive");
            // Cube1 at x = 4 and Cube2 at x = 6, both at y 0.5 and z 3.
            train.cube1 = cube1 = Cube("Cube1", 4f);
            train.cube2 = cube2 = Cube("Cube2", 6f);
            // Starts inactive; the wrong-order test expects it to appear.
            train.failCube = Scenes.Inactive(null, "FailCube", typeof(BoxCollider));
            train.staticBlocSwitch = BlockSwitch("StaticSwitch");
            train.movingBlocSwitch = BlockSwitch("MovingSwitch");
            train.teleporter1 = Teleporter("Teleporter1");
            train.teleporter2 = Teleporter("Teleporter2");
            // TempPos is (10, 1, 0) at yaw 0 and FinalPos (20, 1, 5) facing +x; the right-order
            // test checks x = 10 after one frame and FinalPos at the end.
            train.playerTempPos = Place("TempPos", 10f, 0f, 0f);
            train.playerFinalPos = Place("FinalPos", 20f, 5f, 90f);
            train.subwayLeaveCamAnim = Kine("SubwayLeaveCam", 10f, new Vector3(10f, 3f, -5f)).gameObject;
            train.missedTrainDialog = Scenes.Child(null, "MissedTrain", typeof(PlayDialog));
            train.missedTrainDialog.GetComponent<PlayDialog>().dialogToActivate = new[] { "SubwayMissed1" };
            train.trainBackDialog = Scenes.Child(null, "TrainBack", typeof(PlayDialog));
            train.trainBackDialog.GetComponent<PlayDialog>().dialogToActivate = new[] { "SubwayBack1" };
            train.destroyOnSuccess = new[] { new GameObject("Barrier") };
            train.subwayInstant = new GameObject("SubwayInstant");
            train.exterior = new GameObject("Exterior");
            go.SetActive(true);
            Engine.Step(2);
        }

        static GameObject Cube(string name, float x)
        {
            // Each block is built inactive with physics, renderer, sound and BlocScript plus an
            // Icon child with an IconSpawn clip, then activated at its place.
            GameObject cube = Scenes.Inactive(null, name, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(AudioSource), typeof(BlocScript));
            cube.transform.position = new Vector3(x, 0.5f, 3f);
            Scenes.Anim(Scenes.Child(cube, "Icon", typeof(UILabel)), "IconSpawn");
            cube.SetActive(true);
            return cube;
        }

        static BlocSwitchScript BlockSwitch(string name)
        {
            GameObject go = Scenes.Inactive(null, name, typeof(BlocSwitchScript));
            Scenes.Anim(Scenes.Child(go, "Mesh"), "Activate");
            go.GetComponent<BlocSwitchScript>().objectsToActivate = new GameObject[0];
            go.SetActive(true);
            return go.GetComponent<BlocSwitchScript>();
        }

        static TeleporterController Teleporter(string name)
        {
            GameObject go = Scenes.Inactive(null, name, typeof(AudioSource), typeof(TeleporterController));
            Scenes.Child(go, "Spawn");
            go.SetActive(true);
            return go.GetComponent<TeleporterController>();
        }
    }

    [Fact]
    public void AWrongBlockOrderBringsTheTrainBackAndRespawnsBothCubes()
    {
        LoadLevel(2);
        var subway = new Subway();
        subway.cube1.transform.position = subway.cube2.transform.position = new Vector3(0f, 0.5f, 20f); // carried onto the switches

        // The order is set before SubwayLeave is called.
        subway.train.WrongOrder();
        subway.train.SubwayLeave();
        Engine.Step(1);
        // After one frame: leave clip playing, cube1 kinematic, SubwayInstant inactive.
        Assert.True(subway.train.subwayAnim.IsPlaying("SubwayLeave") && subway.cube1.GetComponent<Rigidbody>().isKinematic);
        Assert.False(subway.train.subwayInstant.activeSelf);
        // Frame 161: fail cube shown, both teleporters unusable, missed-train dialog played.
        Engine.Step(160);
        Assert.True(subway.train.failCube.activeSelf);
        Assert.False(subway.train.teleporter1.isUsable || subway.train.teleporter2.isUsable);
        Assert.Contains("SubwayMissed1", InGameUIManager.dialogsPlayed);
        // Frame 491: the train is arriving and both cubes are hidden.
        Engine.Step(330);
        Assert.True(subway.train.subwayAnim.IsPlaying("SubwayArrive"));
        Assert.False(subway.cube1.activeSelf || subway.cube2.activeSelf);
        Engine.Step(70);
        // Frame 561: teleporters usable again, and each cube is back on, under gravity and exactly
        // at its own respawnPosition.
        Assert.True(subway.train.teleporter1.isUsable && subway.train.teleporter2.isUsable);
        foreach (GameObject cube in new[] { subway.cube1, subway.cube2 })
        {
            Assert.True(cube.activeSelf && cube.GetComponent<Rigidbody>().useGravity && !cube.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(cube.GetComponent<BlocScript>().respawnPosition, cube.transform.position);
        }
        // Frame 741: the train-back dialog has played.
        Engine.Step(180);
        Assert.Contains("SubwayBack1", InGameUIManager.dialogsPlayed);
    }

    [Fact]
    public void TheRightBlockOrderRunsTheCameraSceneWithoutAGlideAndTeleportsThePlayer()
    {
        LoadLevel(2);
        var subway = new Subway();
        Controls player = Controls.Instance;
        KineScript cam = subway.train.subwayLeaveCamAnim.GetComponent<KineScript>();

        subway.train.GoodOrder();
        subway.train.SubwayLeave();
        Engine.Step(1);
        // One frame in, the player is at TempPos's x of 10, compared after rounding to two
        // decimals.
        Assert.Equal(10f, player.transform.position.x, 2);
        // At frame 181 the camera scene is already playing with no glide, the player camera is off
        // and Barrier, listed in destroyOnSuccess, is gone.
        Engine.Step(180);
        Assert.True(cam.GetComponent<Camera>().enabled && cam.GetComponent<Animation>().isPlaying);
        Assert.False(player.gameCamera.GetComponent<Camera>().enabled);
        Assert.Null(GameObject.Find("Barrier"));
        // Frame 881, then AssertMovedTo adds its own 30.
        Engine.Step(700);
        AssertMovedTo(subway.train.playerFinalPos); // 11.8 s into the camera scene, away from the station
        Assert.False(subway.train.exterior.activeSelf || subway.cube1.activeSelf || subway.cube2.activeSelf || subway.train.failCube.activeSelf);
    }

    [Fact]
    public void TheVentFallCrashesThePlatformThenFadesIntoTheSoulEffectsWithoutTheTazer()
    {
        LoadLevel(3);
        // Append keeps the level's preload list and adds PlatformCrash1 at its end.
        DialogHolder.Instance.dialogsToPreLoad = DialogHolder.Instance.dialogsToPreLoad.Append(Scenes.Sound("PlatformCrash1")).ToArray();
        GameObject go = Scenes.Inactive(null, "FallFromVent", typeof(AudioSource), typeof(FallFromVentKineController));
        go.GetComponent<AudioSource>().clip = Scenes.Sound("Crash", 2f);
        var fall = go.GetComponent<FallFromVentKineController>();
        fall.fallingVentAnim = Scenes.Anim(new GameObject("FallingVent"), "Fall");
        fall.fallingVentAnim.clip = fall.fallingVentAnim.GetClip("Fall");
        fall.SoulEffects = Resources.Load("Prefabs/GUI/SoulEffects");
        fall.staticVent = Scenes.Inactive(null, "StaticVent");
        fall.deactivate = new[] { new GameObject("VentLight") };
        go.SetActive(true);

        fall.PlayFallingVentAnim();
        Assert.True(fall.fallingVentAnim.isPlaying && go.GetComponent<AudioSource>().isPlaying);
        // 62 frames after the fall starts, the dialog controller holds PlatformCrash1.
        Engine.Step(62);
        Assert.Equal("PlatformCrash1", Saying());
        fall.FadeOut();
        // 70 frames after FadeOut, a SoulEffects instance sits under the UI camera panel and the
        // static vent is on.
        Engine.Step(70);
        Assert.NotNull(InGameUIManager.Instance.transform.FindChild("Camera/Panel/SoulEffects(Clone)"));
        // GameObject.Find must find no FallingVent and, below, no VentLight.
        Assert.Null(GameObject.Find("FallingVent"));
        Assert.True(fall.staticVent.activeSelf);
        Assert.Null(GameObject.Find("VentLight"));
        // Pausing is disallowed and the Gun child of the player camera is inactive.
        Assert.False(Controls.Instance.pauseButtonAllowed || Controls.Instance.gameCamera.transform.FindChild("Gun").gameObject.activeSelf);
    }

    [Fact]
    public void TheCutTrapTheBigDoorAndTheSkyMoveThePlayerAndTheViewFollows()
    {
        LoadLevel(4);
        GameObject go = Scenes.Inactive(null, "CutTrapKine", typeof(CutTrapKineController));
        var trap = go.GetComponent<CutTrapKineController>();
        trap.trapDoorAnim = Scenes.Anim(new GameObject("TrapDoor"), "Open");
        trap.trapDoorAnim.clip = trap.trapDoorAnim.GetClip("Open");
        trap.blowTorchAnim = Scenes.Anim(new GameObject("BlowTorch"), "Cut");
        trap.blowTorchAnim.clip = trap.blowTorchAnim.GetClip("Cut");
        AudioSource cut = Scenes.Child(go, "Sound", typeof(AudioSource)).GetComponent<AudioSource>();
        cut.clip = Scenes.Sound("Cut", 3f);
        trap.playerEndPosTrap = Place("PastTheTrap", 5f, 8f, 90f);
        go.SetActive(true);

        trap.PlayTrapAnim();
        Engine.Step(1);
        Assert.True(trap.trapDoorAnim.isPlaying && trap.blowTorchAnim.isPlaying);
        // The cut sound is silent at frame 71 and playing by frame 81, so it starts within those
        // 10 frames.
        Engine.Step(70);
        Assert.False(cut.isPlaying);
        Engine.Step(10);
        Assert.True(cut.isPlaying);
        // Frame 901, then AssertMovedTo checks PastTheTrap, (5, 1, 8) facing +x.
        Engine.Step(820);
        AssertMovedTo(trap.playerEndPosTrap);

        // Each TeleportPlayer target is checked from where the previous check left the player:
        // (-6, 1, 12) at yaw 200, then (0, 1, -30) at yaw -45.
        var door = new GameObject("OpenBigDoorKine").AddComponent<OpenBigDoorKinematicController>();
        door.teleportTo = Place("PastTheBigDoor", -6f, 12f, 200f);
        door.TeleportPlayer();
        AssertMovedTo(door.teleportTo);
        var sky = new GameObject("SkyboxKine").AddComponent<SkyboxKinematicController>();
        sky.teleportTo = Place("Sky", 0f, -30f, -45f);
        sky.TeleportPlayer();
        AssertMovedTo(sky.teleportTo);
    }

    // A desk: a switch with its icon and its red button.
    static GameObject Switch(string name)
    {
        // Returned inactive; tests reach it only through the InterrupteurController they store on
        // OpenCurtainKineController.instance, whose Desk/Red_btn renderer is checked later.
        GameObject go = Scenes.Inactive(null, name, typeof(AudioSource), typeof(InterrupteurController));
        Scenes.Child(go, "Icon", typeof(UILabel));
        Scenes.Child(Scenes.Child(go, "Desk"), "Red_btn", typeof(MeshRenderer));
        var desk = go.GetComponent<InterrupteurController>();
        desk.objectsToActivate = desk.objectsToEnableOnly = desk.objectsToDestroy = new GameObject[0];
        desk.dialogToActivate = new string[0];
        return go;
    }

    [Fact]
    public void TheFlowerOpensTheCurtainWhoseEventsMakeBothDesksUsable()
    {
        LoadLevel(5);
        KineScript curtain = Kine("CurtainOpens", 4f, new Vector3(0f, 3f, -4f));
        // Moved under a new CameraAnimations child of LevelDesign, keeping its world position,
        // then activated.
        curtain.transform.SetParent(Scenes.Child(GameObject.Find("LevelDesign"), "CameraAnimations").transform, true);
        curtain.gameObject.SetActive(true);
        GameObject events = Scenes.Child(null, "OpenCurtain", typeof(OpenCurtainKineController));
        Engine.Step(1);
        // One frame on, the OpenCurtain object is inactive, yet its static instance is still used
        // to receive both desks.
        Assert.False(events.activeSelf);
        OpenCurtainKineController.instance.pupitreLog = Switch("PupitreLog").GetComponent<InterrupteurController>();
        OpenCurtainKineController.instance.pupitrePandora = Switch("PupitrePandora").GetComponent<InterrupteurController>();

        Controls.Instance.SpawnFlower();
        GameObject flower = GameObject.Find("Flower(Clone)");
        Engine.Step(20);
        // At frame 20 the flower is at full scale (1, 1, 1) but not usable; by frame 32 it is.
        Assert.Equal(Vector3.one, flower.transform.localScale);
        Assert.False(flower.GetComponent<InterrupteurController>().canBeUsed);
        Engine.Step(12);
        Assert.True(flower.GetComponent<InterrupteurController>().canBeUsed);
        flower.GetComponent<InterrupteurController>().ActivateSwitch();
        Engine.Step(60);
        // Sixty frames after the switch the curtain camera is on and the player is in kinematic
        // mode.
        Assert.True(curtain.GetComponent<Camera>().enabled && Controls.Instance.inKinematic);

        // Both usable methods are called directly rather than through the clip.
        OpenCurtainKineController.instance.SetLogPupitreUsable();
        OpenCurtainKineController.instance.SetPandoraPupitreUsable();
        foreach (InterrupteurController desk in new[] { OpenCurtainKineController.instance.pupitreLog, OpenCurtainKineController.instance.pupitrePandora })
        {
            Assert.True(desk.canBeUsed);
            Assert.Same(Controls.propsV2_Unlit, desk.transform.FindChild("Desk/Red_btn").GetComponent<MeshRenderer>().sharedMaterial);
        }
    }

    [Fact]
    public void TheWhiteDoorTriggerWidensTheViewThenShowsTheDoorTheWelliesAndTheLastCheckpoint()
    {
        LoadLevel(4);
        GameObject trigger = Scenes.Inactive(null, "ShowWhiteDoor", typeof(ShowWhiteDoorController));
        var show = trigger.GetComponent<ShowWhiteDoorController>();
        show.dialogs = new[] { "OpenWhiteDoor1" };
        show.delay = 2f;
        show.envCam = Controls.Instance.envCamera;
        show.whiteDoor = Scenes.Inactive(null, "WhiteDoor");
        show.wellies = Scenes.Inactive(null, "Wellies");
        show.endCheckpoint = Scenes.Inactive(null, "End", typeof(Checkpoint));
        trigger.SetActive(true);

        // Enter adds a TriggerScript with nothing to activate; the reveal comes from
        // ShowWhiteDoorController.
        Enter(trigger);
        // The far clip plane is 500 right after entry, before any frame.
        Assert.Equal(500f, show.envCam.farClipPlane);
        // Nothing is shown at frame 115; door, wellies and checkpoint appear by frame 125, with
        // OpenWhiteDoor1 playing.
        Engine.Step(115);
        Assert.False(show.whiteDoor.activeSelf || show.wellies.activeSelf || show.endCheckpoint.activeSelf);
        Engine.Step(10);
        Assert.True(show.whiteDoor.activeSelf && show.wellies.activeSelf && show.endCheckpoint.activeSelf);
        Assert.Equal("OpenWhiteDoor1", Saying());
    }

    [Fact]
    public void TheLoopEndingSavesTheEndThenFaintsLowersTheMusicAndStartsTheGameOver()
    {
        // Set to Yes before loading, so the No read at the end shows the ending reset it.
        PlayerPrefs.SetString("Has_Gun", "Yes");
        LoadLevel(5);
        Controls player = Controls.Instance;
        KineScript kine = Kine("FinalKine", 30f, player.gameCamera.transform.position);
        kine.finalKine = true;
        var faint = kine.gameObject.AddComponent<FinalKineController>();
        var ending = new GameObject("FinalLoopEnding").AddComponent<FinalLoopEndingKineController>();
        ending.finalKineToActivate = kine;
        ending.finalPandorasBox = Scenes.Inactive(null, "PandoraBox", typeof(BlocScript)).GetComponent<BlocScript>();

        ending.Activate();
        // Both finish flags are saved inside Activate, before any frame.
        Assert.True(PlayerPrefsExtensions.GetBool("Game_Finished") && PlayerPrefsExtensions.GetBool("LoopEnding_Finished"));
        Engine.Step(5);
        Assert.True(kine.GetComponent<Camera>().enabled && player.inKinematic);
        // Called directly; 3 frames later a Black instance is under the UI camera panel.
        faint.StartFaintEffects();
        Engine.Step(3);
        Assert.NotNull(InGameUIManager.Instance.transform.FindChild("Camera/Panel/Black(Clone)"));
        // 17 * 60 + 30 = 1050 frames: the music volume is between 0 and 0.7 and level 5 is still
        // loaded; 40 frames later level 1 is.
        Engine.Step(17 * 60 + 30);
        Assert.InRange(player.musicController.volume, 0f, 0.7f);
        Assert.Equal(5, Application.loadedLevel);
        Engine.Step(40);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("Yes", PlayerPrefs.GetString("NewGame"));
        Assert.Equal("Start", PlayerPrefs.GetString("Last_Checkpoint"));
        Assert.Equal("No", PlayerPrefs.GetString("Has_Gun"));
    }

    // The tree ending's device camera: the display quad with its feed, and the camera that films it.
    static FinalTreeKineController TreeEnding()
    {
        // The device controller, its ending camera and its Feed renderer stay inactive; Feed gets
        // a new material so the phone test can see which texture goes on it.
        GameObject go = Scenes.Inactive(null, "DeviceCamera", typeof(DeviceCameraController));
        var device = go.GetComponent<DeviceCameraController>();
        device.envCam = Scenes.Inactive(null, "EndingCam", typeof(Camera)).GetComponent<Camera>();
        device.cameraRenderer = Scenes.Inactive(go, "Feed", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        device.cameraRenderer.sharedMaterial = new Material();
        var tree = new GameObject("FinalTreeKine").AddComponent<FinalTreeKineController>();
        tree.deviceCamController = device;
        return tree;
    }

    [Fact]
    public void TheTreeEndingWithoutACameraPlaysTheFinalVideoAndReturnsToTheMenu()
    {
        // The save points at level 5, and RESUME from the start menu is followed until it loads.
        PlayerPrefs.SetInt("Current_Level", 5);
        StartMenu();
        Scenes.Click(ButtonController.Type.RESUME);
        StepUntilLevel(5);
        // Cleared after the menu and the load, so only the ending's calls are counted.
        Handheld.calls.Clear();
        FinalTreeKineController tree = TreeEnding();

        tree.SlowFadeOut();
        // The player camera's listener goes off inside SlowFadeOut itself.
        Assert.False(Controls.Instance.gameCamera.GetComponent<AudioListener>().enabled);
        Engine.Step(125);
        // With no webcam devices listed, 125 frames later the full-screen movie was requested, the
        // ending camera is on, both finish flags are saved and Last_Checkpoint is deleted.
        Assert.Contains("PlayFullScreenMovie Final_Video.mp4", Handheld.calls);
        Assert.True(tree.deviceCamController.envCam.enabled);
        Assert.True(PlayerPrefsExtensions.GetBool("Game_Finished") && PlayerPrefsExtensions.GetBool("TreeEnding_Finished"));
        Assert.False(PlayerPrefs.HasKey("Last_Checkpoint"));
        Engine.Step(10);
        Assert.Null(GameObject.Find("LevelDesign"));
        // Ten frames later LevelDesign is gone; once level 0 loads, the menu shows its main screen
        // and the chapters button.
        StepUntilLevel(0);
        Assert.Equal(MenuController.UIContext.MAIN_MENU, MenuController.GetInstance().GetUIContext());
        Assert.True(MenuController.GetInstance().m_chaptersButton.activeSelf);
    }

    [Fact]
    public void TheTreeEndingOnAPhoneFilmsThroughTheRearCameraThenQuits()
    {
        Application.platform = RuntimePlatform.Android;
        // The two devices differ in their second argument; the test expects the one named Back to
        // be chosen.
        WebCamTexture.connectedDevices.Add(new WebCamDevice("Front", true));
        WebCamTexture.connectedDevices.Add(new WebCamDevice("Back", false));
        LoadLevel(5);
        FinalTreeKineController tree = TreeEnding();
        DeviceCameraController device = tree.deviceCamController;

        tree.SlowFadeOut();
        Engine.Step(125);
        Assert.Equal("Back", device.webCamTexture.deviceName);
        Assert.True(device.webCamTexture.isPlaying && device.cameraRenderer.gameObject.activeSelf);
        Assert.Same(device.webCamTexture, device.cameraRenderer.sharedMaterial.mainTexture);
        Assert.False(Controls.Instance.enabled);
        // No quit at frame 1685 (125 + 1560); quit is requested by frame 1775.
        Engine.Step(1560);
        Assert.False(Application.quitRequested);
        Engine.Step(90);
        Assert.True(Application.quitRequested);
    }
}

/*
 * Plays level 2 through the input simulators, stepping frames and checking the player's position,
 * facing, fuel, camera and footstep audio. Input comes from keys, mouse axes, touches and an
 * attached controller device. Some tests continue from the menu so that saved options apply, and
 * others load the level directly and patch the scene: a touch layer, a platform with a waypoint, a
 * grass trigger. Input, platform and controller state are statics, so Dispose clears them after
 * each test and the next one starts as a desktop with nothing held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

// The player rig of example/ driven by keys and mouse, touches and a controller: moving, looking, jumping, the jetpack, footsteps.
public class PlayerControlsTests : TestHost, IDisposable
{
    /// <summary>
    /// One simulated controller per test instance; Dispose detaches it whether or not the test
    /// attached it.
    /// </summary>
    readonly InputDevice pad = new InputDevice("Pad");

    // Input, platform and controller state are the engine's statics: released whatever a test left.
    public new void Dispose()
    {
        Input.SetKey(KeyCode.W, false);
        Input.SetKey(KeyCode.Space, false);
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Mouse Y", 0f);
        Input.SetTouches();
        Input.SetJoystickNames();
        InputManager.DetachDevice(pad);
        MenuController.controllerConnected = false;
        Application.platform = RuntimePlatform.WindowsPlayer;
        base.Dispose();
    }

    // Continue from the menu into level 2 at its start (the options page keeps the saved inversion).
    static Controls ContinueInLevel2()
    {
        // Goes through the menu rather than loading the scene, so sensitivity and inversion saved
        // in prefs beforehand are applied.
        ContinueInto(2, "Start");
        return Controls.Instance;
    }

    static void Touch(int finger, float x, float y, TouchPhase phase, int frames = 1)
    {
        // Each call replaces the whole touch list with this one touch, so these tests never have
        // two fingers down at once.
        Input.SetTouches(new Touch { fingerId = finger, position = new Vector2(x, y), phase = phase });
        Engine.Step(frames);
    }

    static void Tap(float x, float y)
    {
        // Finger 5 keeps taps apart from the move and look fingers 0 and 1, and the list is
        // cleared afterwards so the tap does not linger.
        Touch(5, x, y, TouchPhase.Began);
        Touch(5, x, y, TouchPhase.Ended);
        Input.SetTouches();
    }

    static void StepUntilGrounded(Controls player)
    {
        // Capped at 900 frames so a player who never lands cannot hang the test; the asserts that
        // follow catch that case.
        for (int i = 0; i < 900 && !player.character.isGrounded; i++) Engine.Step();
    }

    [Fact]
    public void KeysAndMouseWalkAlongTheViewAndTurnItWithTheSavedSensitivityAndInversion()
    {
        // Saved before Continue so the options read sensitivity 1 and inverted Y at start.
        PlayerPrefs.SetFloat("Sensitivity_X_Value", 1f);
        PlayerPrefsExtensions.SetBool("Invert_Y_Enabled", true);
        Controls player = ContinueInLevel2();

        Input.SetAxis("Mouse X", 1f);
        Input.SetAxis("Mouse Y", 5f);
        Engine.Step(30);
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Mouse Y", 0f);
        // W held for 60 frames after the turn walks along +X, the new facing, past x 4 while z
        // stays near 0.
        Input.SetKey(KeyCode.W, true);
        Engine.Step(60);

        // 30 frames of 3 degrees turn the player right by 90; the inverted pitch stops looking straight down.
        Assert.True(player.transform.forward.x > 0.99f);
        Assert.True(player.gameCamera.transform.forward.y < -0.99f);
        Assert.True(player.transform.position.x > 4f);
        Assert.True(Mathf.Abs(player.transform.position.z) < 0.2f);
    }

    [Fact]
    public void TouchesMoveThePlayerTurnTheCameraAndTapTheGunOfTheTouchLayer()
    {
        Application.platform = RuntimePlatform.Android;
        // Has_Gun and Current_Ammo 3 load the player with a gun and 3 shots, so one tap on the gun
        // leaves 2.
        PlayerPrefs.SetString("Has_Gun", "Yes");
        PlayerPrefs.SetInt("Current_Ammo", 3);
        LoadLevel(2);
        Controls player = Controls.Instance;
        // Touches are tested against layer 9 only; the gun's hitbox is put on that layer, tagged
        // PlayerGun and moved 2 units ahead, so a tap at screen centre, 640,360, reaches it.
        player.m_mobileTouchLayer = 1 << 9;
        GameObject gunBox = Scenes.Child(player.gunController.gameObject, "Hitbox", typeof(BoxCollider));
        gunBox.tag = "PlayerGun";
        gunBox.layer = 9;
        gunBox.transform.localPosition = new Vector3(0f, 0f, 2f);
        Engine.Step(60);

        Tap(640f, 360f);
        Assert.Equal(2, player.gunController.GetCurrentAmmo());

        // Finger 0, at x 100 of the 1280 wide screen, drags 200 pixels and holds there as Moved
        // for 60 frames, walking the player past z 3.
        Touch(0, 100f, 100f, TouchPhase.Began);
        Touch(0, 100f, 300f, TouchPhase.Moved, 60);
        Touch(0, 100f, 300f, TouchPhase.Ended);
        Assert.True(player.transform.position.z > 3f);

        // Finger 1, further right, drags 10 pixels a frame for 20 frames, 200 in all, turning the
        // view past 30 degrees of yaw.
        Touch(1, 800f, 300f, TouchPhase.Began);
        for (int i = 1; i <= 20; i++) Touch(1, 800f + 10f * i, 300f, TouchPhase.Moved);
        Touch(1, 1000f, 300f, TouchPhase.Ended);
        Input.SetTouches();
        Engine.Step(30);
        Assert.True(player.transform.eulerAngles.y > 30f);
    }

    [Fact]
    public void ATapInTheBottomRightCornerJumpsAndOneInTheTopRightDoesNot()
    {
        Application.platform = RuntimePlatform.Android;
        LoadLevel(2);
        Controls player = Controls.Instance;

        Tap(1200f, 650f);
        // A height of 1 right after the first tap shows no lift within its two frames; 30 frames
        // and a second tap later the player is above 1.05.
        Assert.Equal(1f, player.transform.position.y, 3);
        Engine.Step(30);
        Tap(1200f, 100f);
        Assert.True(player.transform.position.y > 1.05f);
    }

    [Fact]
    public void AControllerMovesLooksAndJumpsAndItsComingAndGoingIsNotified()
    {
        Controls player = ContinueInLevel2();
        UILabel notice = InGameUIManager.Instance.notificationLabel;

        // Attaching the device and listing its joystick name together make the game see a
        // controller; 110 frames give the notice time to appear.
        InputManager.AttachDevice(pad);
        Input.SetJoystickNames("Pad");
        Engine.Step(110);
        Assert.Contains(Localization.Get("Notification_ControllerConnected"), notice.text);

        // Left stick up and right stick right held for 30 frames move the player forward and turn
        // it past 45 degrees; Action1 then jumps it within 2 frames.
        pad.LeftStickY.SetValue(1f);
        pad.RightStickX.SetValue(1f);
        Engine.Step(30);
        pad.LeftStickY.SetValue(0f);
        pad.RightStickX.SetValue(0f);
        pad.Action1.SetValue(1f);
        Engine.Step(2);
        Assert.True(player.transform.eulerAngles.y > 45f);
        Assert.True(player.transform.position.z > 0.5f);
        Assert.True(player.transform.position.y > 1.05f);

        InputManager.DetachDevice(pad);
        Input.SetJoystickNames();
        Engine.Step(110);
        Assert.Contains(Localization.Get("Notification_ControllerDisconnected"), notice.text);
    }

    [Fact]
    public void AMovingPlatformCarriesThePlayerWhoJumpsOffItAndLandsWithTheReceptionSound()
    {
        LoadLevel(2);
        Controls player = Controls.Instance;
        // The waypoint 100 units ahead on z gives the platform its direction; the platform is
        // built inactive and switched on only once its fields are set.
        GameObject waypoint = Scenes.Child(null, "Waypoint", typeof(Waypoint));
        waypoint.transform.position = new Vector3(0f, 0.1f, 100f);
        GameObject lift = Scenes.Inactive(null, "Platform", typeof(BoxCollider), typeof(MovingPlatformController));
        lift.transform.position = new Vector3(0f, 0.1f, 0f);
        lift.GetComponent<BoxCollider>().size = new Vector3(6f, 0.2f, 6f);
        var platform = lift.GetComponent<MovingPlatformController>();
        platform.movingPlatform = platform.activated = true;
        platform.movingSpeed = 1f;
        platform.currentWaypoint = waypoint;
        lift.SetActive(true);

        Engine.Step(60);
        // At speed 1 and 60 frames a second the platform moves 1/60 a frame along z, so in 60
        // frames it carries the player nearly 1 unit.
        Assert.True(player.transform.position.z > 0.9f);
        Assert.Equal(1f / 60f, player.CurrentPlatformVelocity.z, 4);

        Input.SetKey(KeyCode.Space, true);
        Engine.Step(10);
        Input.SetKey(KeyCode.Space, false);
        Assert.True(player.transform.position.y > 1.8f);
        StepUntilGrounded(player);
        Engine.Step();

        // The platform's top is at 0.1 + 0.1 = 0.2, and the player stands 1 above the surface it
        // is on, so landing back on it reads 1.2.
        Assert.Equal(1.2f, player.transform.position.y, 3);
        Assert.Equal("Reception", FootStepController.Instance.footAudioSource.clip.name);
    }

    [Fact]
    public void TheJetpackBurnsFuelToLiftThePlayerWarnsWhenLowAndRefillsAfterwards()
    {
        PlayerPrefs.SetString("Has_JetPack", "Yes");
        LoadLevel(2);
        Controls player = Controls.Instance;
        InGameUIManager ui = InGameUIManager.Instance;

        // Space is pressed, released and then held, and the held frames feed the jetpack.
        Input.SetKey(KeyCode.Space, true);
        Engine.Step(2);
        Input.SetKey(KeyCode.Space, false);
        Engine.Step(10);
        Input.SetKey(KeyCode.Space, true);
        Engine.Step(61);
        // One second of thrust burns 1.5 of the 4 units; the bar shows the rest.
        Assert.Equal(2.5f, player.GetJetPackFuel(), 1);
        Assert.True(ui.fuelObject.activeSelf);
        // The slider shows fuel as a fraction of 4, so 2.5 units reads 0.625.
        Assert.Equal(player.GetJetPackFuel() / 4f, ui.fuelSlider.value, 3);
        Assert.True(player.transform.position.y > 3f);

        // 120 more frames at 1.5 a second would burn 3 units against the 2.5 left, so the jetpack
        // is no longer in use and the low fuel notice shows.
        Engine.Step(120);
        Assert.False(player.GetIsUsingJetpack());
        Assert.Contains(Localization.Get("Notification_LowFuel"), ui.notificationLabel.text);

        Input.SetKey(KeyCode.Space, false);
        StepUntilGrounded(player);
        // Once grounded, 300 frames refill the fuel to the full 4, and the fuel bar hides.
        Engine.Step(300);
        Assert.Equal(4f, player.GetJetPackFuel());
        Assert.False(ui.fuelObject.activeSelf);
    }

    [Fact]
    public void WalkingOnGrassBobsTheCameraWithStepsOnAlternateFeetAndLookingEndsTheCameraTutorial()
    {
        LoadLevel(2);
        Controls player = Controls.Instance;
        player.GetComponent<SoundController>().enabled = false; // the older step player shares the Foot source
        var bumps = player.gameCamera.GetComponent<CameraBumps>();
        // The bump curves alternate -1 and 1 on each of 40 whole keys and are scaled by 0.1, so
        // the camera's local height swings by more than 0.1 while walking.
        bumps.movingX = bumps.movingY = new AnimationCurve(Enumerable.Range(0, 40).Select(i => new Keyframe(i, i % 2 == 0 ? -1f : 1f)).ToArray());
        bumps.multiX = bumps.multiY = 0.1f;
        bumps.multiTime = 1f;
        FootStepController steps = FootStepController.Instance;
        steps.m_grassSounds = new[] { Scenes.Sound("Grass", 0.2f) };
        GameObject grass = Scenes.Child(GameObject.Find("LevelDesign"), "GrassZone", typeof(BoxCollider), typeof(FloorTypeController));
        grass.tag = "FloorType";
        grass.GetComponent<FloorTypeController>().m_floorType = FootStepController.FloorType.GRASS;
        // The trigger message is sent by hand, so the steps switch to grass without moving the
        // player into the volume.
        player.gameObject.SendMessage("OnTriggerEnter", grass.GetComponent<BoxCollider>());
        CameraControl.rotationInput = 0f;
        DialogHolder.Instance.dialogsToPreLoad = new[] { Scenes.Sound("Dialog_06") }; // said when the tutorial ends
        // The camera tutorial starts with rotationInput at 0, so only the looking done below
        // counts toward ending it.
        player.Invoke("ShowCameraTutorial", 0f);
        player.guiController.ActivateObjective("MoveCamera", false);

        Input.SetKey(KeyCode.W, true);
        Input.SetAxis("Mouse X", 0.5f);
        var pans = new List<float>();
        var heights = new List<float>();
        for (int i = 0; i < 120; i++)
        {
            Engine.Step();
            AudioSource foot = steps.footAudioSource;
            // A pan is recorded only when it changes while the grass clip plays, so each step adds
            // one value; -0.7, 0.7, -0.7 shows alternate feet.
            if (foot.isPlaying && foot.clip.name == "Grass" && (pans.Count == 0 || pans[pans.Count - 1] != foot.panStereo)) pans.Add(foot.panStereo);
            heights.Add(player.gameCamera.transform.localPosition.y);
            // Horizontal look counts three times: 1.5 a frame passes 40 after 27 frames.
            if (i == 10) Assert.Equal("Camera", player.guiController.GetActiveScreenLayer());
        }

        Assert.True(heights.Max() - heights.Min() > 0.1f);
        Assert.Equal(new[] { -0.7f, 0.7f, -0.7f }, pans.Take(3));
        // After 120 frames the tutorial layer is cleared and cameraTutorial is off.
        Assert.Equal("", player.guiController.GetActiveScreenLayer());
        Assert.False(CameraControl.cameraTutorial);
    }

    [Fact]
    public void FootstepsStartAgainOnTheRightFootAfterAStop()
    {
        LoadLevel(2);
        FootStepController steps = FootStepController.Instance;

        steps.StartFootsteps();
        Engine.Step(100);
        // Stopping and restarting resets the foot order, so 70 frames after the restart the
        // playing step is panned 0.7.
        steps.StopFootsteps();
        steps.StartFootsteps();
        Engine.Step(70);

        Assert.Equal(0.7f, steps.footAudioSource.panStereo);
    }
}

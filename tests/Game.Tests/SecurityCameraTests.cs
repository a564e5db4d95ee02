/*
 * Builds security cameras by hand with the part hierarchy their controller reads, places them in a
 * loaded level with the player, and checks the behavior states they pass through: patrol, spotted,
 * warning, stunned and disabled. BuildCamera wires every reference, runs the test's setup on the
 * still inactive object and only then activates it, so the controller starts with the test's
 * angles and flags in place. Laser, Switch and Messenger make the lasers and the switch a camera
 * drives on detection and on clearing, and the switch that turns a camera off and on by message.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

// The security cameras (LaserCameraController) of a level, watching the player rig of example/.
public class SecurityCameraTests : TestHost
{
    // A camera as its prefab holds it; its lens looks along the body's -X axis, so a yaw of 90 looks along +Z.
    static LaserCameraController BuildCamera(Vector3 position, Action<LaserCameraController> setup)
    {
        // Built inactive with three AudioSources, taken in order as the voice, weapon and movement
        // sources.
        GameObject root = Scenes.Inactive(null, "LaserCamera", typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(LaserCameraController));
        root.transform.position = position;
        var c = root.GetComponent<LaserCameraController>();
        AudioSource[] sources = root.GetComponents<AudioSource>();
        c.m_audioSource = sources[0];
        c.m_weaponAudioSource = sources[1];
        c.m_movementAudioSource = sources[2];
        c.m_mainMesh = Scenes.Child(root, "Mesh");
        c.m_rotula = Scenes.Child(c.m_mainMesh, "Rotula").transform;
        // The body carries the renderer, the light and the collider tagged Interrupteur.
        GameObject body = Scenes.Child(c.m_rotula.gameObject, "CameraBody", typeof(MeshRenderer), typeof(MeshCollider), typeof(Light));
        body.tag = "Interrupteur";
        c.m_body = body.transform;
        c.m_mainMeshRenderer = body.GetComponent<MeshRenderer>();
        c.m_secondaryLight = body.GetComponent<Light>();
        Scenes.Child(body, "TextureCamera", typeof(Camera)).GetComponent<Camera>().targetTexture = new RenderTexture();
        GameObject lens = Scenes.Child(body, "Lens", typeof(Camera));
        lens.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
        c.m_visionCamera = lens.GetComponent<Camera>();
        c.m_raycastOrigin = lens.transform;
        c.m_projectileOrigin = Scenes.Child(body, "ProjectileOrigin").transform;
        c.m_spotlight = Scenes.Child(lens, "Spotlight", typeof(Light), typeof(LensFlare)).GetComponent<Light>();
        c.m_flare = c.m_spotlight.GetComponent<LensFlare>();
        c.m_halo = Scenes.Child(lens, "Halo");
        c.m_shieldObject = Scenes.Child(root, "Shield", typeof(SphereCollider));
        c.m_shieldCollider = c.m_shieldObject.GetComponent<SphereCollider>();
        c.m_shieldCollider.radius = 1f;
        c.m_shieldLight1 = Scenes.Child(c.m_shieldObject, "Light1", typeof(Light)).GetComponent<Light>();
        c.m_shieldLight2 = Scenes.Child(c.m_shieldObject, "Light2", typeof(Light)).GetComponent<Light>();
        c.m_patrolMaterials = new[] { new Material { name = "Patrol" } };
        c.m_disabledMaterials = new[] { new Material { name = "Disabled" } };
        c.m_enableCameraSound = Scenes.Sound("Enable");
        c.m_disableCameraSound = Scenes.Sound("Disable");
        c.m_shootSounds = new[] { Scenes.Sound("Shoot") };
        // Registered as a loadable prefab so the Resources.Load below finds the camera's
        // projectile.
        Engine.RegisterPrefab("CameraLaserProjectile", () => new GameObject("CameraLaserProjectile", typeof(CameraLaserProjectile)));
        c.m_cameraProjectilePrefab = Resources.Load("CameraLaserProjectile");
        c.m_onDetection = new UnityEvent();
        c.m_onCleared = new UnityEvent();
        // setup runs before SetActive, so the test's fields are in place when the controller first
        // runs.
        setup(c);
        root.SetActive(true);
        return c;
    }

    static Laser_H_Controller Laser()
    {
        GameObject laser = Scenes.Child(null, "Laser", typeof(LineRenderer), typeof(AudioSource), typeof(Laser_H_Controller));
        laser.transform.position = new Vector3(50f, 5f, 50f);
        return laser.GetComponent<Laser_H_Controller>();
    }

    static InterrupteurController Switch()
    {
        GameObject panel = Scenes.Child(null, "Switch", typeof(AudioSource));
        Scenes.Child(Scenes.Child(panel, "Icon"), "Label", typeof(UILabel));
        var sw = panel.AddComponent<InterrupteurController>();
        // The switch starts usable with empty lists, so activating it does nothing but send its
        // messages.
        sw.canBeUsed = true;
        sw.dialogToActivate = new string[0];
        sw.objectsToActivate = sw.objectsToEnableOnly = sw.objectsToDestroy = new GameObject[0];
        return sw;
    }

    static MONO_Messenger Messenger(Component host, Component target, string method)
    {
        // Each messenger names a target object and method, which the switch sends on activation or
        // deactivation.
        var messenger = host.gameObject.AddComponent<MONO_Messenger>();
        messenger.target = target.gameObject;
        messenger.methodName = method;
        return messenger;
    }

    [Fact]
    public void APatrollingCameraSpotsThePlayerAndClearsAfterItsWarning()
    {
        LoadLevel(1);
        GameObject door = Scenes.Child(null, "Door", typeof(AudioSource), typeof(OcclusionPortal), typeof(PorteScript));
        Scenes.Anim(Scenes.Child(door, "Mesh"), "Open");
        door.GetComponent<PorteScript>().openAtStart = true;
        Laser_H_Controller laser = Laser(), alarm = Laser();
        InterrupteurController sw = Switch();
        LaserCameraController camera = BuildCamera(new Vector3(0f, 3f, -6f), c =>
        {
            // Two patrol angles, the second at yaw 90 facing the player, and two warning angles at
            // yaw 180 and 0.
            c.m_patrolAngles = new() { new(Vector3.zero, "Away", 0.5f), new(new Vector3(0f, 90f, 0f), "Player", 5f) };
            c.m_warningAngles = new() { new(new Vector3(0f, 180f, 0f), "1", 0.5f), new(Vector3.zero, "2", 0.5f) };
            c.m_warningDuration = 2f;
            // The same door, laser and switch are listed for both detection and clearing, so one
            // detection and one clearing take each through a round trip.
            c.m_closedDoorsOnDetection = c.m_openDoorsOnCleared = new[] { door };
            c.m_activeLasersOnDetection = c.m_inactiveLasersOnCleared = new[] { laser.gameObject };
            c.m_activateOnDetection = new[] { alarm.gameObject };
            c.m_unusableOnDetection = c.m_usableOnCleared = new[] { sw.gameObject };
        });
        UILabel notification = InGameUIManager.Instance.notificationLabel;

        // By 90 frames the rotula faces yaw 90 and the player is seen; the detection lists apply:
        // door closed, both lasers on, switch unusable.
        Engine.Step(90);
        Assert.Equal(90f, camera.m_rotula.localEulerAngles.y, 1);
        Assert.Equal(LaserCameraController.CameraBahavior.SPOTTED_PLAYER, camera.m_currentBehavior);
        Assert.True(Controls.Instance.spottedByCamera);
        Assert.Contains("Spotted", notification.text);
        Assert.False(door.GetComponent<PorteScript>().open);
        Assert.True(laser.activated && alarm.activated);
        Assert.False(sw.canBeUsed);

        // Moving the player to x 40 brings the warning within 30 frames; 180 more frames, past the
        // 2 second warning, return to patrol and undo each detection effect.
        Controls.Instance.transform.position = new Vector3(40f, 1f, 0f);
        Engine.Step(30);
        Assert.Equal(LaserCameraController.CameraBahavior.WARNING, camera.m_currentBehavior);
        Engine.Step(180);
        Assert.Equal(LaserCameraController.CameraBahavior.PATROL, camera.m_currentBehavior);
        Assert.False(Controls.Instance.spottedByCamera);
        Assert.Contains("You have", notification.text);
        Assert.True(door.GetComponent<PorteScript>().open);
        Assert.False(laser.activated || alarm.activated);
        Assert.True(sw.canBeUsed);
    }

    [Fact]
    public void AnArmedCameraChargesShootsThePlayerAndCoolsDown()
    {
        LoadLevel(1);
        LaserCameraController camera = BuildCamera(new Vector3(0f, 3f, -6f), c =>
        {
            // A single patrol angle already facing the player; with the laser equipped and follow
            // on, the camera charges and then fires.
            c.m_patrolAngles = new() { new(new Vector3(0f, 90f, 0f), "Player") };
            c.m_laserEquipped = c.m_followSpottedPlayer = true;
        });

        // At 100 frames it is charging and hp is still 100; 30 frames later the shot has taken 40
        // and the weapon is cooling down.
        Engine.Step(100);
        Assert.Equal(LaserCameraController.WeaponState.CHARGING, camera.m_currentWeaponState);
        Assert.Equal(100f, Controls.Instance.GetHp());
        Engine.Step(30);
        Assert.Equal(60f, Controls.Instance.GetHp());
        Assert.Equal(LaserCameraController.WeaponState.COOLDOWN, camera.m_currentWeaponState);
    }

    [Fact]
    public void TheStunGunStunsACameraUnlessItsShieldIsUpAndASwitchDisablesIt()
    {
        PlayerPrefs.SetString("Has_Gun", "Yes");
        PlayerPrefs.SetInt("Current_Ammo", 6);
        PlayerPrefs.SetInt("Current_MaxAmmo", 6);
        LoadLevel(3);
        Transform eye = Controls.Instance.envCamera.transform;
        // The camera is placed 4 units along the player's view so the stun gun's shots reach it;
        // the right button stays held through the test.
        LaserCameraController camera = BuildCamera(eye.position + eye.forward * 4f, c => c.m_stunDuration = 2f);
        InterrupteurController sw = Switch();
        sw.messagesOnActivate = new[] { Messenger(sw, camera, "DisableCamera") };
        sw.messagesOnDeactivate = new[] { Messenger(sw, camera, "Activate") };
        Input.SetMouseButton(1, true);
        Engine.Step(90);
        // Fire is a one-frame left click followed by 20 frames for the shot to land.
        void Fire() { Input.SetMouseButton(0, true); Engine.Step(1); Input.SetMouseButton(0, false); Engine.Step(20); }

        Fire();
        Assert.Equal(LaserCameraController.CameraBahavior.STUNNED, camera.m_currentBehavior);
        Assert.False(camera.m_spotlight.gameObject.activeSelf || camera.m_secondaryLight.enabled);
        Assert.Equal("Disabled", camera.m_mainMeshRenderer.sharedMaterial.name);
        Assert.True(camera.m_audioSource.clip == camera.m_disableCameraSound && camera.m_audioSource.isPlaying);
        // 120 frames, past the 2 second stun, bring back patrol with its lights, the patrol
        // material and the enable sound.
        Engine.Step(120);
        Assert.Equal(LaserCameraController.CameraBahavior.PATROL, camera.m_currentBehavior);
        Assert.True(camera.m_spotlight.gameObject.activeSelf && camera.m_secondaryLight.enabled);
        Assert.Equal("Patrol", camera.m_mainMeshRenderer.sharedMaterial.name);
        Assert.Same(camera.m_enableCameraSound, camera.m_audioSource.clip);

        // With the shield toggled up and at full scale after 20 frames, a second shot leaves the
        // camera patrolling.
        camera.SendMessage("ToggleShield");
        Engine.Step(20);
        Assert.Equal(Vector3.one, camera.m_shieldObject.transform.localScale);
        Fire();
        Assert.Equal(LaserCameraController.CameraBahavior.PATROL, camera.m_currentBehavior);

        // LaserHit toggles the switch: the first hit sends DisableCamera, the second sends
        // Activate.
        sw.SendMessage("LaserHit");
        Assert.Equal(LaserCameraController.CameraBahavior.DISABLED, camera.m_currentBehavior);
        Assert.False(camera.m_spotlight.gameObject.activeSelf);
        sw.SendMessage("LaserHit");
        Assert.Equal(LaserCameraController.CameraBahavior.PATROL, camera.m_currentBehavior);
        Assert.True(camera.m_spotlight.gameObject.activeSelf);
    }

    [Fact]
    public void TheTextureCameraRendersOneFrameEveryFeedIntervalWhileTheScreenIsVisible()
    {
        LoadLevel(1);
        var screen = Scenes.Child(null, "Screen", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        LaserCameraController camera = BuildCamera(new Vector3(0f, 3f, 6f), c => c.m_associatedScreen = screen);
        Camera feed = camera.transform.Find("Mesh/Rotula/CameraBody/TextureCamera").GetComponent<Camera>();
        // Counts the frames on which the texture camera is enabled.
        int Rendered(int frames) { int n = 0; for (int i = 0; i < frames; i++) { Engine.Step(); if (feed.enabled) n++; } return n; }

        // Two renders in 200 frames while the screen is visible, and none once its renderer is
        // disabled.
        Assert.Equal(2, Rendered(200));
        screen.enabled = false;
        Assert.Equal(0, Rendered(200));
    }

    [Fact]
    public void ACameraWithOneWarningAngleGoesBackToPatrolAfterItsWarningDuration()
    {
        LoadLevel(1);
        LaserCameraController camera = BuildCamera(new Vector3(0f, 3f, 6f), c =>
        {
            c.m_patrolAngles = new() { new(Vector3.zero, "1", 0.5f) };
            c.m_warningAngles = new() { new(Vector3.zero, "1", 0.5f) };
            c.m_warningAfterStun = true;
            c.m_stunDuration = 0.5f;
            c.m_warningDuration = 2f;
        });

        // LaserHit stuns the camera for 0.5 seconds, and warningAfterStun then puts it into
        // warning; with one warning angle it still leaves after the 2 second duration.
        camera.SendMessage("LaserHit");
        Engine.Step(60);
        Assert.Equal(LaserCameraController.CameraBahavior.WARNING, camera.m_currentBehavior);
        Engine.Step(180);
        Assert.Equal(LaserCameraController.CameraBahavior.PATROL, camera.m_currentBehavior);
    }
}

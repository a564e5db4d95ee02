// The host's part: the levels (chapters 1 to 5 and the bonus level) with the player rig, and the prefabs they load.
using System;
using UnityEngine;

public static partial class Scenes
{
    // Every level gets the same minimal scene: the level design (checkpoints, floor, dialogs), the player rig and the IMGUI layer.
    static void BuildLevel(int index)
    {
        // The design root starts inactive, so everything Child adds under it stays asleep until
        // the activation at the end; the checkpoint, floor and dialog values below are all set
        // before any of their scripts wake.
        GameObject design = Inactive(null, "LevelDesign");
        // Start is the only checkpoint. It sits at (0, 1, 0), and its Spawn child is at local
        // origin, so Spawn is also at world (0, 1, 0).
        GameObject start = Child(Child(design, "Checkpoints"), "Start", typeof(Checkpoint));
        start.transform.position = new Vector3(0f, 1f, 0f);
        Child(start, "Spawn");
        // The floor is centred at y = -0.5 with a height of 1, so its top face is at y = 0 and it
        // spans -100 to 100 on x and z.
        GameObject floor = Child(design, "Floor", typeof(BoxCollider));
        floor.transform.position = new Vector3(0f, -0.5f, 0f);
        floor.GetComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
        // The dialogs that Controls plays when a level starts (the new game intro, chapter 2 and 5 openings).
        Child(design, "Dialogs", typeof(DialogHolder)).GetComponent<DialogHolder>().dialogsToPreLoad = Array.ConvertAll(new[] {
            "Dialog_0", "Dialog_00", "Dialog_01", "Dialog_02", "Dialog_03", "Dialog_04", "Dialog_05", "WhatsThisPlace1",
            "WhatsThisPlace2", "WhatsThisPlace3", "WhatsThisPlace4", "WhatsThisPlace5", "OpenWhiteDoor1", "OpenWhiteDoor2" }, n => Sound(n, 3f));
        // Indexes above 5 get only the 14 shared dialogs. Chapters 1 to 5 get six more clips from
        // RecordingClips, so 20 in all. GetComponentInChildren is passed true because the design
        // is still inactive and would otherwise find nothing.
        if (index <= 5) AddRecordings(design.GetComponentInChildren<DialogHolder>(true), index);

        // Like the design, the rig is built inactive so that Controls and the other player scripts
        // wake with their fields already filled.
        GameObject character = Inactive(null, "Character");
        GameObject player = Child(Child(character, "PlayerContainer"), "Player", typeof(CharacterController), typeof(AudioSource),
            typeof(Controls), typeof(SoundController), typeof(ActivableController));
        // Player here and MainCamera on the camera are the tags Unity lookups rely on;
        // Camera.main, for one, returns the camera tagged MainCamera.
        player.tag = "Player";
        var controls = player.GetComponent<Controls>();
        controls.defaultLayer = 1;
        // Each sound list holds a single one-second clip, because Sound defaults to a length of 1.
        controls.jumpSounds = new[] { Sound("Jump") };
        controls.hurtSounds = new[] { Sound("Hurt") };
        controls.deathSounds = new[] { Sound("Death") };
        player.GetComponent<SoundController>().Footsteps = new[] { Sound("Footstep", 0.3f) };
        Child(player, "Music", typeof(AudioSource));
        Child(player, "Mesh_ForCameras", typeof(MeshRenderer));
        // ActivableController looks for switches and blocks on the Default layer; a grabbed block is carried at the Hand.
        player.GetComponent<ActivableController>().m_layer = 1;
        Child(player, "Hand").transform.localPosition = new Vector3(0.4f, 0.5f, 1f);
        var steps = Child(player, "Foot", typeof(FootStepController)).GetComponent<FootStepController>();
        // The chained assignment gives all five surfaces the same array object, so every surface
        // plays the same 0.3 s footstep. Changing an element through one field changes it for all
        // five.
        steps.m_metalSounds = steps.m_rockySounds = steps.m_waterSounds = steps.m_woodSounds = steps.m_grassSounds = new[] { Sound("Footstep", 0.3f) };
        // The landing sounds share a single array in the same way.
        steps.m_metalReceptionSounds = steps.m_rockyReceptionSounds = steps.m_waterReceptionSounds = steps.m_woodReceptionSounds =
            steps.m_grassReceptionSounds = new[] { Sound("Reception", 0.3f) };

        // The camera is a child of the player, so it follows the player's moves, 0.8 units above
        // the player's origin.
        GameObject cam = Child(player, "PlayerCamera", typeof(Camera), typeof(AudioListener), typeof(AudioSource), typeof(CameraBumps), typeof(CameraControl));
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        // Anim adds both clips with a length of one second each.
        Anim(cam, "NewGameIntro", "RespawnIntro");
        var bumps = cam.GetComponent<CameraBumps>();
        // The three curves are empty but not null, so code that reads them finds a curve with no
        // keys instead of a missing reference.
        bumps.movingX = new AnimationCurve();
        bumps.movingY = new AnimationCurve();
        bumps.receptionY = new AnimationCurve();
        Child(cam, "EnvCam", typeof(Camera));
        // The jetpack sound object is switched off at once, so it stays inactive when the rig is
        // activated.
        Child(cam, "JetPack", typeof(AudioSource)).SetActive(false);

        GameObject gun = Child(cam, "Gun", typeof(AudioSource), typeof(Animator), typeof(GunController));
        // The animator is the Animator on the gun's own object.
        gun.GetComponent<GunController>().animator = gun.GetComponent<Animator>();
        gun.GetComponent<GunController>().shootLayer = 1;
        gun.GetComponent<GunController>().shootSounds = new[] { Sound("Shoot") };
        // Destination is 50 units ahead along the gun's local z axis.
        Child(gun, "Destination").transform.localPosition = new Vector3(0f, 0f, 50f);
        GameObject mesh = Child(gun, "Mesh", typeof(MeshRenderer), typeof(Animation));
        Child(mesh, "GunDynamicLight", typeof(Light));
        Child(mesh, "Origin", typeof(LineRenderer));
        Child(Child(mesh, "Ammo"), "Bar", typeof(UISlider));
        // polySurface6 is the tazer's screen. Its ShowScreen clip and the label and sprite under
        // it make up the gun's display.
        GameObject tazerScreen = Child(mesh, "polySurface6");
        Anim(tazerScreen, "ShowScreen");
        GameObject screen = Child(tazerScreen, "Screen");
        Child(Child(screen, "Text"), "Label", typeof(UILabel));
        Child(Child(screen, "Icon"), "Sprite", typeof(UISprite));
        Anim(Child(Child(mesh, "Lightning"), "Plane", typeof(MeshRenderer)), "Lightning");

        // The IMGUI layer is built inactive too, so GUIController wakes only after the skins,
        // textures and joysticks below are assigned.
        GameObject system = Inactive(null, "System");
        var hud = Child(system, "GUI", typeof(AudioSource), typeof(GUIController)).GetComponent<GUIController>();
        // The skins are blank GUISkin objects. They exist so that the HUD's drawing code gets
        // non-null skins.
        hud.chapterTextSkin = new GUISkin();
        hud.healthBarSkin = new GUISkin();
        hud.InGameMenuSkin = new GUISkin();
        hud.screenLayerSkin = new GUISkin();
        hud.tutorialSkin = new GUISkin();
        hud.newGameIntroTextSkin = new GUISkin();
        // Each texture is 1x1 RGB24 with no mipmaps (the false argument).
        hud.black = new Texture2D(1, 1, TextureFormat.RGB24, false);
        hud.movingTutorialScreenLayer = new Texture2D(1, 1, TextureFormat.RGB24, false);
        hud.cameraTutorialScreenLayer = new Texture2D(1, 1, TextureFormat.RGB24, false);
        // Both joysticks have the same type but differ in their JoystickType, which is how each
        // one knows whether it moves the player or turns the camera.
        hud.movementJoystick = new GUIController.Joystick { type = GUIController.JoystickType.Movement };
        hud.cameraJoystick = new GUIController.Joystick { type = GUIController.JoystickType.Camera };

        // Controls' Awake finds LevelDesign; GUIController's Awake finds the player.
        design.SetActive(true);
        // The roots are woken in this order, design then character then system, so each Awake
        // finds the objects the existing note says it looks for already active.
        character.SetActive(true);
        system.SetActive(true);
    }

    /// <summary>
    /// Each key is paired with a builder or an asset type. RecordingsPage loads
    /// "Prefabs/GUI/RecordingSelector" through Resources.Load, which shows that these keys are
    /// resource paths.
    /// </summary>
    static void RegisterPrefabs()
    {
        // Laser (a Material) and Reload (an AudioClip) are registered only by type, with no
        // builder.
        Engine.RegisterAssetType("Laser", typeof(Material));
        Engine.RegisterPrefab("Prefabs/GUI/InGameUI", BuildInGameUI);
        Engine.RegisterPrefab("Prefabs/GUI/Black", () => new GameObject("Black", typeof(UIPanel)));
        // SoulEffects is a panel with two empty children, SnowHolder and Black.
        Engine.RegisterPrefab("Prefabs/GUI/SoulEffects", () =>
        {
            var effects = new GameObject("SoulEffects", typeof(UIPanel));
            Child(effects, "SnowHolder");
            Child(effects, "Black");
            return effects;
        });
        Engine.RegisterAssetType("Reload", typeof(AudioClip));
        Engine.RegisterPrefab("GroundPurWhite", BuildGroundTile);
        Engine.RegisterPrefab("Prefabs/Activable/Flower", BuildFlower);
    }

    // The tile that AutoPath adds next to the one the player steps off: a ground box on layer 8 with a trigger
    // on each side (Right is +z, Left -z, Front -x, Back +x), tagged AutoPath for Controls.
    static GameObject BuildGroundTile()
    {
        // The tile stays inactive until its side triggers and AutoPath are set up, and it is
        // switched on just before being returned.
        GameObject tile = Inactive(null, "GroundPurWhite", typeof(BoxCollider));
        tile.layer = 8;
        // The tile is 2 x 0.2 x 2, so each side offset of one unit puts a trigger's centre on an
        // edge. With Unity's default box size of 1, half of each trigger overlaps the tile and
        // half extends past it.
        tile.GetComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
        // sides and at are parallel arrays. Index i pairs a name with its offset, so reordering
        // one without the other mislabels the triggers.
        string[] sides = { "Right", "Left", "Front", "Back" };
        Vector3[] at = { Vector3.forward, Vector3.back, Vector3.left, Vector3.right };
        for (int i = 0; i < 4; i++)
        {
            GameObject side = Child(tile, sides[i], typeof(BoxCollider));
            side.tag = "AutoPath";
            side.transform.localPosition = at[i];
            // The side boxes are triggers, so the player passes through them and stands only on
            // the tile's own box.
            side.GetComponent<BoxCollider>().isTrigger = true;
        }
        // 1 << 8 = 256, a mask that selects only layer 8, which is the layer the tile itself was
        // given.
        tile.AddComponent<AutoPath>().layer = 1 << 8;
        tile.SetActive(true);
        return tile;
    }

    // The flower that Controls grows when the player looks down: a switch (its icon with the prompt label, its desk
    // button, a collider to aim at) that FlowerController makes usable, to open the curtain.
    static GameObject BuildFlower()
    {
        // The flower is built inactive, so FlowerController and InterrupteurController do not wake
        // before the switch's lists below are set.
        GameObject flower = Inactive(null, "Flower", typeof(BoxCollider), typeof(AudioSource), typeof(InterrupteurController), typeof(FlowerController));
        Anim(Child(flower, "Icon", typeof(UILabel)), "IconSpawn", "IconTouched");
        Child(Child(flower, "Desk"), "Red_btn", typeof(MeshRenderer));
        var sw = flower.GetComponent<InterrupteurController>();
        // All three fields share one empty array. Because they are empty rather than null, looping
        // over them does nothing.
        sw.objectsToActivate = sw.objectsToEnableOnly = sw.objectsToDestroy = new GameObject[0];
        sw.dialogToActivate = new string[0];
        return flower;
    }

    // The in-game HUD that InGameUIManager.Instance instantiates and keeps across scenes.
    static GameObject BuildInGameUI()
    {
        var root = new GameObject("InGameUI", typeof(AudioSource), typeof(InGameUIManager));
        var ui = root.GetComponent<InGameUIManager>();
        // Dialogs play through the AudioSource on the HUD's root.
        ui.dialogController = root.GetComponent<AudioSource>();
        ui.m_currentDialogsToPlay = new System.Collections.Generic.List<AudioClip>(); // a serialized list: empty, not null
        ui.currentObjectiveColor = Color.white;
        ui.accomplishedObjectiveColor = Color.green;
        // A new objective shows for 4 s and an accomplished one for 2 s.
        ui.newObjectiveDuration = 4f;
        ui.accomplishedObjectiveDuration = 2f;
        // Every HUD element below hangs under Camera/Panel.
        GameObject panel = Child(Child(root, "Camera", typeof(Camera)), "Panel", typeof(UIPanel));
        ui.debugElements = Child(panel, "Debug");
        ui.m_pauseButton = Child(panel, "PauseButton");
        ui.notificationPanel = Child(panel, "Notification", typeof(UIPanel)).GetComponent<UIPanel>();
        ui.notificationBackground = Child(ui.notificationPanel.gameObject, "Background", typeof(UISprite)).GetComponent<UISprite>();
        ui.notificationLabel = TypedLabel(ui.notificationPanel.gameObject, "Label");
        ui.subtitlesObj = Child(panel, "Subtitles", typeof(UISprite));
        ui.subtitlesLabel = Child(ui.subtitlesObj, "Label", typeof(UILabel)).GetComponent<UILabel>();
        ui.objectiveObject = Child(panel, "Objective", typeof(UIPanel));
        ui.objectivePanel = ui.objectiveObject.GetComponent<UIPanel>();
        ui.objectiveLabel = TypedLabel(ui.objectiveObject, "Label");
        ui.objectiveCheckbox = Child(ui.objectiveObject, "Checkbox", typeof(UIToggle)).GetComponent<UIToggle>();
        ui.jumpHelpPanel = Child(panel, "JumpHelp", typeof(UIPanel)).GetComponent<UIPanel>();
        ui.healthObject = Child(panel, "Health");
        ui.healthSlider = Child(ui.healthObject, "Bar", typeof(UISlider)).GetComponent<UISlider>();
        ui.fuelObject = Child(panel, "Fuel");
        ui.fuelSlider = Child(ui.fuelObject, "Bar", typeof(UISlider)).GetComponent<UISlider>();
        // The three tutorials are named by the enum's text, giving Tutorial_TAZER, Tutorial_JUMP
        // and Tutorial_HEALTH. They appear in m_tutorials in the same order as this array.
        ui.m_tutorials = Array.ConvertAll(new[] { InGameUIManager.Tutorials.TAZER, InGameUIManager.Tutorials.JUMP, InGameUIManager.Tutorials.HEALTH }, type =>
        {
            var tutorial = Child(panel, "Tutorial_" + type, typeof(UIPanel), typeof(TutorialController)).GetComponent<TutorialController>();
            tutorial.m_type = type;
            tutorial.m_background = Child(tutorial.gameObject, "Background", typeof(UISprite)).GetComponent<UISprite>();
            tutorial.m_label = TypedLabel(tutorial.gameObject, "Label");
            return tutorial;
        });
        return root;
    }

    // A label that the HUD reveals with a typewriter effect.
    static UILabel TypedLabel(GameObject parent, string name)
    {
        // The typewriter effect is added to the same object as the label it types into.
        return Child(parent, name, typeof(UILabel), typeof(TypewriterEffect)).GetComponent<UILabel>();
    }
}

/*
 * PuzzleHost builds puzzle pieces the way a loaded scene would and gives tests input helpers.
 * SwitchTests uses them, mostly in level 3, to aim, shoot, press E and turn, then reads switch,
 * block, door and gun state. Pieces are built inactive, filled in, then activated, so their
 * start-up code sees finished fields. Switch and Block both add an Icon child with spawn and
 * touched clips and a label, which IconShown reads. All timings are counted in frames through
 * Engine.Step.
 */
using InControl;
using UnityEngine;
using Xunit;

// What a puzzle room holds, built as a scene would: switches, blocks and doors on the Default layer.
public abstract class PuzzleHost : TestHost
{
    protected static Vector3 Ahead(float distance, float yaw = 0f)
    {
        // The offset is world forward turned by yaw about the vertical axis, not the camera's
        // facing. A yaw of 30 therefore puts a piece 30 degrees to the right of one at yaw 0, at
        // the same distance.
        return Controls.Instance.gameCamera.transform.position + Quaternion.Euler(0f, yaw, 0f) * Vector3.forward * distance;
    }

    protected static GameObject Icon(GameObject owner)
    {
        GameObject icon = Scenes.Child(owner, "Icon");
        Scenes.Anim(icon, "IconSpawn", "IconTouched");
        Scenes.Child(icon, "Label", typeof(UILabel));
        return icon;
    }

    protected static InterrupteurController Switch(string name, Vector3 at, GameObject parent = null)
    {
        GameObject go = Scenes.Inactive(parent, name, typeof(BoxCollider), typeof(AudioSource));
        go.tag = "Interrupteur";
        go.transform.position = at;
        Icon(go);
        Scenes.Child(go, "Mesh", typeof(MeshRenderer));
        var sw = go.AddComponent<InterrupteurController>();
        sw.canBeUsed = true;
        // One empty array is shared by the three object lists, and the dialog list is empty too,
        // so a switch starts with nothing linked until a test assigns new arrays.
        sw.objectsToActivate = sw.objectsToEnableOnly = sw.objectsToDestroy = new GameObject[0];
        sw.dialogToActivate = new string[0];
        sw.ActivateButtonSound = Scenes.Sound("Button");
        go.SetActive(true);
        return sw;
    }

    protected static BlocScript Block(string name, Vector3 at, params System.Type[] more)
    {
        GameObject go = Scenes.Inactive(null, name, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(AudioSource));
        foreach (System.Type type in more) go.AddComponent(type);
        go.tag = "Bloc";
        go.transform.position = at;
        Icon(go);
        var block = go.AddComponent<BlocScript>();
        go.SetActive(true);
        return block;
    }

    protected static PorteScript Door(params GameObject[] plates)
    {
        GameObject go = Scenes.Inactive(null, "Porte", typeof(AudioSource), typeof(OcclusionPortal), typeof(PorteScript));
        go.tag = "Porte";
        Scenes.Anim(Scenes.Child(go, "Mesh"), "Open");
        // The plates given are stored in BlocSwitchs; the door test passes none.
        go.GetComponent<PorteScript>().BlocSwitchs = plates;
        go.SetActive(true);
        return go.GetComponent<PorteScript>();
    }

    // A door that a messenger opens (its Open clip plays), and the messenger.
    protected static Animation Gate(string name)
    {
        return Scenes.Anim(new GameObject(name, typeof(Door)), "Open");
    }

    /// <summary>
    /// The messenger holds only the target object and method name; the caller sets any delay.
    /// </summary>
    protected static MONO_Messenger Messenger(Component target, string method)
    {
        var messenger = new GameObject("Messenger").AddComponent<MONO_Messenger>();
        messenger.target = target.gameObject;
        messenger.methodName = method;
        return messenger;
    }

    // The mouse turns the view right for some frames.
    protected static void Turn(int frames)
    {
        Input.SetAxis("Mouse X", 1f);
        Engine.Step(frames);
        // The axis goes back to zero and one more frame is stepped, so turning has stopped before
        // the test goes on.
        Input.SetAxis("Mouse X", 0f);
        Engine.Step();
    }

    // A level whose scene holds no System object (no GUI), entered at a checkpoint (the chapter title at
    // the start needs the GUI), after the respawn intro.
    protected static void LoadLevelWithoutSystem(int level)
    {
        PlayerPrefs.SetString("Last_Checkpoint", "Room1");
        Scenes.Register();
        Application.LoadLevel(level);
        Engine.Step();
        // The System object is destroyed after the level's first frame, before the 90-frame wait
        // for the respawn intro.
        Object.DestroyImmediate(GameObject.Find("System"));
        Engine.Step(90);
    }

    // A shot (a click of the left button) and the frames until the switch it hit has taken it.
    protected static void Fire()
    {
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        // Fourteen frames is what the gun test shows a hit switch needs before it reads activated.
        Engine.Step(14);
    }

    protected static bool IconShown(Component owner)
    {
        // Reads the icon's own active flag, whatever its parents' state.
        return owner.transform.FindChild("Icon").gameObject.activeSelf;
    }
}

// The stun gun, switches, their prompts and what the player looks at.
public class SwitchTests : PuzzleHost
{
    [Fact]
    public void AimingAtASwitchOpensTheGunScreenAndAShotUsesAnAmmoAndTheSwitch()
    {
        PlayerPrefs.SetString("Has_Gun", "Yes");
        // With one ammo of six, the first shot empties the gun and its bar, plays Shoot and turns
        // on the lightning, and the switch turns on 14 frames later. The second shot finds no
        // ammo, plays Empty and posts the no-ammo notification.
        PlayerPrefs.SetInt("Current_Ammo", 1);
        PlayerPrefs.SetInt("Current_MaxAmmo", 6);
        LoadLevel(3);
        InterrupteurController sw = Switch("Switch", Ahead(4f));
        var gun = Controls.Instance.GetComponentInChildren<GunController>();
        gun.emptySound = Scenes.Sound("Empty");

        // Holding the right button for 20 frames aims the gun; with the switch ahead, the gun
        // screen opens with the switch's interaction text.
        Input.SetMouseButton(1, true);
        Engine.Step(20);
        Assert.True(gun.screenObj.activeSelf);
        Assert.Equal(Localization.Get("Switch_InteractionType"), gun.screenObj.transform.FindChild("Text/Label").GetComponent<UILabel>().text);

        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Assert.Equal(0f, gun.GetCurrentAmmo());
        Assert.Equal(0f, gun.transform.FindChild("Mesh/Ammo/Bar").GetComponent<UISlider>().value);
        Assert.True(gun.lightningMesh.GetComponent<Renderer>().enabled);
        Assert.Equal("Shoot", gun.GetComponent<AudioSource>().clip.name);
        Assert.False(sw.activated);
        Engine.Step(14);
        Assert.True(sw.activated);

        Input.SetMouseButton(0, true);
        Engine.Step(2);
        Input.SetMouseButton(0, false);
        Input.SetMouseButton(1, false);
        Engine.Step(100);
        Assert.Equal("Empty", gun.GetComponent<AudioSource>().clip.name);
        Assert.Contains(Localization.Get("Notification_NoAmmo"), InGameUIManager.Instance.notificationLabel.text);
    }

    [Fact]
    public void AShotThatHitsNothingLeavesTheSwitchOfTheShotBefore()
    {
        PlayerPrefs.SetString("Has_Gun", "Yes");
        PlayerPrefs.SetInt("Current_Ammo", 2);
        LoadLevel(3);
        InterrupteurController sw = Switch("Switch", Ahead(4f));
        var gun = Controls.Instance.GetComponentInChildren<GunController>();
        Input.SetMouseButton(1, true);
        Engine.Step(20);
        Fire();
        Assert.True(sw.activated);

        // After 20 frames of turning and 20 of settling, the shot points away from the switch. It
        // still spends the second ammo but leaves the switch on.
        Turn(20);
        Engine.Step(20);
        Fire();
        Input.SetMouseButton(1, false);
        Assert.Equal(0f, gun.GetCurrentAmmo());
        Assert.True(sw.activated);
    }

    [Fact]
    public void WithoutASystemObjectTheGunShootsWithoutAnError()
    {
        PlayerPrefs.SetString("Has_Gun", "Yes");
        PlayerPrefs.SetInt("Current_Ammo", 2);
        // With ammo 2, one shot must leave 1, and the error count read before aiming must not
        // grow.
        LoadLevelWithoutSystem(3);
        int errors = Debug.errorCount;
        Input.SetMouseButton(1, true);
        Engine.Step(20);
        Fire();
        Input.SetMouseButton(1, false);
        Assert.Equal(1f, Controls.Instance.GetComponentInChildren<GunController>().GetCurrentAmmo());
        Assert.Equal(errors, Debug.errorCount);
    }

    [Fact]
    public void InteractTogglesASwitchAndItsLinkedObjectsAfterItsCooldown()
    {
        LoadLevel(3);
        InterrupteurController sw = Switch("Switch", Ahead(3f));
        // The cooldown is one second. The switch drives a door and a lamp both ways, enables a
        // sign, destroys a crate and sends two messages, the second one 0.3 seconds late.
        sw.delayBetween = 1f;
        PorteScript door = Door();
        var lamp = new GameObject("Lamp");
        lamp.SetActive(false);
        var sign = new GameObject("Sign");
        sign.SetActive(false);
        var crate = new GameObject("Crate");
        Animation gate = Gate("Gate"), lateGate = Gate("LateGate");
        sw.objectsToActivate = new[] { door.gameObject, lamp };
        sw.objectsToEnableOnly = new[] { sign };
        sw.objectsToDestroy = new[] { crate };
        MONO_Messenger late = Messenger(lateGate, "OpenDoor");
        late.delay = 0.3f;
        sw.messagesOnActivate = new[] { Messenger(gate, "OpenDoor"), late };
        Engine.Step(2);
        Assert.True(IconShown(sw));

        Press(KeyCode.E);
        Assert.True(sw.activated);
        // crate == null uses Unity's overloaded equality, which reports a destroyed object as
        // null.
        Assert.True(door.open && lamp.activeSelf && sign.activeSelf && crate == null);
        Assert.True(gate.IsPlaying("Open") && !lateGate.IsPlaying("Open"));
        // After 20 more frames, the late messenger has sent OpenDoor to its gate. The mesh has
        // switched to propsV2 and the switch has played its Button sound.
        Engine.Step(20);
        Assert.True(lateGate.IsPlaying("Open"));
        Assert.Same(Controls.propsV2, sw.transform.FindChild("Mesh").GetComponent<Renderer>().sharedMaterial);
        Assert.Equal("Button", sw.GetComponent<AudioSource>().clip.name);

        Engine.Step(30);
        // This press comes 50 frames after the first, before the cooldown ends, so it is ignored
        // and the icon is hidden. Thirty frames later the icon is back, and the third press turns
        // off the switch, door, lamp and sign and restores propsV1.
        Press(KeyCode.E);
        Assert.True(sw.activated && !IconShown(sw));
        Engine.Step(30);
        Assert.True(IconShown(sw));
        Press(KeyCode.E);
        Assert.False(sw.activated);
        Assert.False(door.open || lamp.activeSelf || sign.activeSelf);
        Assert.Same(Controls.propsV1, sw.transform.FindChild("Mesh").GetComponent<Renderer>().sharedMaterial);
    }

    [Fact]
    public void ASwitchDestroyedOnUseStillPlaysItsDelayedDialog()
    {
        LoadLevel(3);
        InterrupteurController sw = Switch("Switch", Ahead(3f));
        // The switch is destroyed on use, yet 40 frames later its dialog, set to start after 0.5
        // seconds, has still played.
        sw.destroyOnUse = true;
        sw.dialogToActivate = new[] { "SwitchUsedLater" };
        sw.dialogTimeStart = 0.5f;
        Engine.Step(2);

        Press(KeyCode.E);
        Engine.Step(40);
        Assert.True(sw == null);
        Assert.Contains("SwitchUsedLater", InGameUIManager.dialogsPlayed);
    }

    [Fact]
    public void ASwitchPromptNamesTheInteractionKeyOfTheKeyboardOrTheController()
    {
        StartMenu();
        Scenes.Click(ButtonController.Type.NEW_GAME);
        StepUntilLevel(1);
        InterrupteurController mirror = Switch("Mirror", Ahead(3f), new GameObject("LightMirrors"));
        UILabel label = mirror.GetComponentInChildren<UILabel>(true);
        // A switch under a LightMirrors parent gets a second prompt line with the Rotate text.
        string rotate = "[77FFFF]\n" + Localization.Get("Rotate");
        Engine.Step(15);
        Assert.Equal("[22FF22]" + Localization.Get("Interaction_PC") + rotate, label.text);

        var pad = new InputDevice("Pad");
        InputManager.AttachDevice(pad);
        // An attached pad plus a joystick name change the key to X within 70 frames. Removing both
        // brings back the keyboard key within 2 frames.
        Input.SetJoystickNames("Pad");
        Engine.Step(70);
        Assert.Equal("[22FF22]X" + rotate, label.text);
        Input.SetJoystickNames();
        InputManager.DetachDevice(pad);
        Engine.Step(2);
        Assert.Equal("[22FF22]" + Localization.Get("Interaction_PC") + rotate, label.text);

        // Placed 90 degrees to the right. IsNowUnusable and IsNowUsable immediately swap the
        // Desk/Red_btn material between the unlit V1 and V2 materials.
        InterrupteurController desk = Switch("PupitreLog", Ahead(3f, 90f));
        Scenes.Child(Scenes.Child(desk.gameObject, "Desk"), "Red_btn", typeof(MeshRenderer));
        desk.SendMessage("IsNowUnusable");
        Assert.Same(Controls.propsV1_Unlit, desk.transform.FindChild("Desk/Red_btn").GetComponent<Renderer>().sharedMaterial);
        desk.SendMessage("IsNowUsable");
        Assert.Same(Controls.propsV2_Unlit, desk.transform.FindChild("Desk/Red_btn").GetComponent<Renderer>().sharedMaterial);
    }

    [Fact]
    public void TheLookMarksTheSwitchAheadAndInteractUsesOnlyThatOne()
    {
        LoadLevel(3);
        InterrupteurController first = Switch("First", Ahead(3f));
        // Both switches are 3 units away, the second 30 degrees to the right; only the one ahead
        // is marked.
        InterrupteurController second = Switch("Second", Ahead(3f, 30f));
        Engine.Step(2);
        Assert.True(first.activationIcon && !second.activationIcon);

        // Eighteen frames of turning bring the second switch ahead. Thirty frames later the first
        // switch's icon is hidden, and E uses only the second.
        Turn(18);
        Assert.True(second.activationIcon && !first.activationIcon);
        Engine.Step(30);
        Assert.False(IconShown(first));

        Press(KeyCode.E);
        Assert.True(second.activated && !first.activated);
    }

    [Fact]
    public void LookingFromASwitchToABlockUnmarksTheSwitch()
    {
        LoadLevel(3);
        InterrupteurController sw = Switch("Switch", Ahead(3f));
        // The block sits one unit to the right of the switch. Twelve frames of turning move the
        // mark from the switch to the block, and E takes the block.
        BlocScript block = Block("Block", Ahead(3f) + Vector3.right);
        Engine.Step(2);
        Assert.True(sw.activationIcon);

        Turn(12);
        Assert.True(block.activationIcon && !sw.activationIcon);
        Press(KeyCode.E);
        Assert.True(block.IsInHands() && !sw.activated);
    }

    [Fact]
    public void WithoutASystemObjectABlockIsTakenDroppedAndTakenAgain()
    {
        LoadLevelWithoutSystem(3);
        BlocScript block = Block("Block", Ahead(3f));
        int errors = Debug.errorCount;
        // The block is taken, dropped and taken again, 60 frames apart, with no new logged errors
        // even though the System object is gone.
        Engine.Step(2);
        Press(KeyCode.E);
        Assert.True(block.IsInHands());
        Engine.Step(60);
        Press(KeyCode.E);
        Assert.False(block.IsInHands());
        Engine.Step(60);
        Press(KeyCode.E);
        Assert.True(block.IsInHands());
        Assert.Equal(errors, Debug.errorCount);
    }
}

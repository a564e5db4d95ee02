/*
 * Tests for carried blocks, pressure plates and drop areas. Each test loads a level through the
 * inherited PuzzleHost, adds the objects it needs by hand, then drives them with key presses,
 * turns, frame steps and SendMessage calls that take the place of physics trigger callbacks. The
 * asserts read back positions, scales, carried state, active flags and playing clips. KillZone,
 * DeskPrefab and DropArea build pieces that more than one test uses. Every test steps a few frames
 * after setup and before its first input.
 */
using UnityEngine;
using Xunit;

// Blocks carried by the player, the plates they press and the areas where the log and Pandora's box become desks.
public class BlockTests : PuzzleHost
{
    /// <summary>
    /// Returns the collider of a BoxCollider child named KillZone under a new object named
    /// KillZones; tests hand it to a block's OnTriggerEnter as the collider the block touched.
    /// </summary>
    static Collider KillZone()
    {
        return Scenes.Child(new GameObject("KillZones"), "KillZone", typeof(BoxCollider)).GetComponent<Collider>();
    }

    // The desk prefab that the log and Pandora's box turn into, and the cutscene that makes it usable.
    static GameObject DeskPrefab()
    {
        // Created first so that OpenCurtainKineController.instance exists; both transformation
        // tests read the new desk back from that instance.
        new GameObject("OpenCurtainKine", typeof(OpenCurtainKineController));
        InterrupteurController desk = Switch("Pupitre", Vector3.down * 50f);
        // The log test reads this Desk/Red_btn renderer after SetLogPupitreUsable to check its
        // shared material.
        Scenes.Child(Scenes.Child(desk.gameObject, "Desk"), "Red_btn", typeof(MeshRenderer));
        // Set false here, so canBeUsed being true at the end of the log test comes from
        // SetLogPupitreUsable, not from the prefab.
        desk.canBeUsed = false;
        return desk.gameObject;
    }

    static ObjectDropArea DropArea(string name)
    {
        var area = new GameObject(name).AddComponent<ObjectDropArea>();
        // The tests read both Barriers and its Colliders child through area.barriers.
        area.barriers = Scenes.Child(area.gameObject, "Barriers").transform;
        Scenes.Child(area.barriers.gameObject, "Colliders");
        // Barriers start inactive, so any activeSelf true seen later comes from the area itself.
        area.barriers.gameObject.SetActive(false);
        return area;
    }

    [Fact]
    public void InteractCarriesABlockInTheHandAndAKillZoneSendsItBackToItsStart()
    {
        LoadLevel(3);
        BlocScript block = Block("Block", Ahead(3f));
        Vector3 start = block.transform.position;
        // The carried block is expected to follow this Hand child to within 0.01 units, both at
        // rest and while the player turns.
        Transform hand = Controls.Instance.transform.FindChild("Hand");
        Engine.Step(2);

        // IsInHands is already true right after the press; closeness to the hand is checked only
        // after 15 more frames.
        Press(KeyCode.E);
        Assert.True(block.IsInHands());
        Engine.Step(15);
        Assert.True(Vector3.Distance(hand.position, block.transform.position) < 0.01f);
        Turn(10);
        Assert.True(Vector3.Distance(hand.position, block.transform.position) < 0.01f);

        // The second press drops it: out of the hand, the player no longer reports a block, and
        // the collider is solid again and the rigidbody no longer kinematic.
        Press(KeyCode.E);
        Assert.False(block.IsInHands() || Controls.Instance.GetPlayerBlocState());
        Assert.False(block.GetComponent<BoxCollider>().isTrigger || block.GetComponent<Rigidbody>().isKinematic);

        // OnTriggerEnter is called directly, in place of a physics contact.
        block.SendMessage("OnTriggerEnter", KillZone());
        // Assert.Equal goes through Vector3.Equals, which compares each component exactly, so the
        // block must be back on its start, not merely near it.
        Assert.Equal(start, block.transform.position);
        // Right after the kill zone, x scale is under 0.05; 15 frames later it is exactly (1, 1,
        // 1).
        Assert.True(block.transform.localScale.x < 0.05f);
        Engine.Step(15);
        Assert.Equal(Vector3.one, block.transform.localScale);
    }

    [Fact]
    public void ABlockRespawnedTwiceGrowsBackToItsOwnScale()
    {
        LoadLevel(3);
        BlocScript block = Block("Block", Ahead(3f));
        block.transform.localScale = Vector3.one * 2f;
        Engine.Step(2);

        block.SendMessage("OnTriggerEnter", KillZone());
        // The respawn shrinks it at once to exactly (0.02, 0.02, 0.02).
        Assert.Equal(Vector3.one * 0.02f, block.transform.localScale);
        Engine.Step(6);
        // The second kill zone comes only 6 frames after the first, fewer than the 15 the first
        // test allowed for regrowth; 30 frames later the block must still reach exactly (2, 2, 2).
        block.SendMessage("OnTriggerEnter", KillZone());
        Engine.Step(30);
        Assert.Equal(Vector3.one * 2f, block.transform.localScale);
    }

    [Fact]
    public void AnotherBlockSentBackByAKillZoneLeavesTheCarriedBoxInHand()
    {
        LoadLevel(3);
        BlocScript box = Block("PandorasBox", Ahead(3f));
        box.isPandora = true;
        BlocScript other = Block("Block", Ahead(3f, 90f));
        Engine.Step(2);

        Press(KeyCode.E);
        Assert.True(box.IsInHands() && Controls.Instance.HasPandoraBox());
        // Sending another block back must leave the box carried and HasPandoraBox true.
        other.SendMessage("OnTriggerEnter", KillZone());
        Assert.True(box.IsInHands() && Controls.Instance.HasPandoraBox());
    }

    [Fact]
    public void PandorasBoxKeepsAwayUntilPickedUpAndBecomesADeskInItsArea()
    {
        LoadLevel(3);
        BlocScript box = Block("PandorasBox", Ahead(3f, -60f), typeof(AvoidPlayer), typeof(PandoraBoxController));
        box.isPandora = true;
        var boxScript = box.GetComponent<PandoraBoxController>();
        boxScript.pupitrePrefab = DeskPrefab();
        // The three object lists share one empty array, and the dialog list is empty, so the
        // transformation has nothing else to switch or destroy.
        boxScript.objectsToActivateWithDesk = boxScript.objectsToEnableOnlyWithDesk = boxScript.objectsToDestroyOnTransform = new GameObject[0];
        boxScript.dialogsToActivateWithDesk = new string[0];
        var avoid = box.GetComponent<AvoidPlayer>();
        avoid.m_avoidPlayer = true;
        // With a distance of 4, after the first two frames the box must sit at exactly the
        // player's x plus 4, e.g. x = 4 for a player at x = 0.
        avoid.m_distanceToKeep = 4f;
        avoid.m_light = new GameObject("BoxLight", typeof(Light)).GetComponent<Light>();
        var reward = new GameObject("Reward");
        // The reward starts inactive so that its activation on pickup can be seen.
        reward.SetActive(false);
        avoid.enableOnPickup = new[] { reward };
        avoid.disableOnPickup = avoid.enabledObjectsWhileCarrying = new GameObject[0];
        avoid.m_scifiDoor = Door().gameObject;
        ObjectDropArea area = DropArea("PandoraArea");
        area.requiresPandora = true;
        Engine.Step(2);
        Assert.Equal(Controls.Instance.transform.position.x + 4f, box.transform.position.x);

        // After 48 turn steps the box must show its activation icon and have stopped keeping away;
        // only then is E pressed.
        Turn(48);
        Assert.True(box.activationIcon && !avoid.m_avoidPlayer);
        Press(KeyCode.E);
        Assert.True(box.IsInHands() && Controls.Instance.HasPandoraBox());
        Assert.True(reward.activeSelf && !avoid.m_light.gameObject.activeSelf);

        Engine.Step(15);
        Press(KeyCode.E);
        // The box is dropped, then handed to the area's OnTriggerEnter as the arriving object; the
        // barriers rise at once.
        area.SendMessage("OnTriggerEnter", box.GetComponent<Collider>());
        Assert.True(area.barriers.gameObject.activeSelf);
        Engine.Step(80);
        // A destroyed UnityEngine.Object compares equal to null, which is what this check relies
        // on.
        Assert.True(box == null);
        // The desk is found by the name PupitrePandora and must be the very instance the cutscene
        // controller holds.
        Assert.Same(GameObject.Find("PupitrePandora").GetComponent<InterrupteurController>(), OpenCurtainKineController.instance.pupitrePandora);
    }

    [Fact]
    public void ABlockOnAPlateOpensItsDoorAndSendsItsMessengersUntilItLeaves()
    {
        LoadLevel(3);
        // The plate stays inactive until its door, messengers and lists are set.
        GameObject plate = Scenes.Inactive(null, "Plate", typeof(BoxCollider));
        Animation press = Scenes.Anim(Scenes.Child(plate, "Mesh"), "Activate");
        var plateScript = plate.AddComponent<BlocSwitchScript>();
        PorteScript door = Door(plate);
        Animation dropGate = Gate("DropGate"), removeGate = Gate("RemoveGate");
        plateScript.objectsToActivate = new[] { door.gameObject };
        plateScript.onDrop = Messenger(dropGate, "OpenDoor");
        plateScript.onRemove = Messenger(removeGate, "OpenDoor");
        plate.SetActive(true);
        BlocScript block = Block("Block", Ahead(3f));
        var sendBack = new GameObject("SendBack").AddComponent<PlaceObjectOnEnter>();
        sendBack.m_object = block.gameObject;
        // A new GameObject sits at the origin, so the first Activate must put the block at exactly
        // (0, 0, 0).
        sendBack.m_targetPosition = new GameObject("Start").transform;
        sendBack.m_switch = plateScript;
        Engine.Step(2);

        sendBack.SendMessage("Activate");
        Assert.Equal(Vector3.zero, block.transform.position);
        plate.SendMessage("OnTriggerEnter", block.GetComponent<Collider>());
        Assert.True(press.IsPlaying("Activate") && door.open && dropGate.IsPlaying("Open"));
        // Moved to (1, 1, 1) while on the plate named in m_switch, the block must be left there by
        // Activate.
        block.transform.position = Vector3.one;
        sendBack.SendMessage("Activate");
        Assert.Equal(Vector3.one, block.transform.position);

        plate.SendMessage("OnTriggerExit", block.GetComponent<Collider>());
        // On exit the Activate clip runs backwards (negative speed), the door closes and the
        // remove gate plays its Open clip.
        Assert.True(press["Activate"].speed < 0f && !door.open && removeGate.IsPlaying("Open"));
    }

    [Fact]
    public void TheLogDroppedInItsAreaBecomesADeskWithItsSwitchBehindRaisedBarriers()
    {
        LoadLevel(4);
        // The preload list is replaced by one sound named PickUpLog1, the clip the dialog
        // controller must hold right after the pickup.
        GameObject.Find("LevelDesign/Dialogs").GetComponent<DialogHolder>().dialogsToPreLoad = new[] { Scenes.Sound("PickUpLog1") };
        BlocScript log = Block("Log", Ahead(2f), typeof(LogController));
        log.isLog = true;
        var logScript = log.GetComponent<LogController>();
        logScript.pupitrePrefab = DeskPrefab();
        GameObject deskDoor = Door().gameObject;
        logScript.objectsToActivateWithDesk = new[] { deskDoor };
        logScript.objectsToDestroyOnTransform = new GameObject[0];
        logScript.dialogsToActivateWithDesk = new[] { "DeskReady" };
        ObjectDropArea area = DropArea("LogArea");
        area.requiresLog = true;
        area.activateOnPlayerEnterWithObject = new[] { new GameObject("Fence") }; // the barriers rise only with such a list
        Animation stage = Scenes.Anim(new GameObject("Stage"), "Rise");
        // The stage is what the area activates for the dropped log; Rise playing is the proof.
        stage.gameObject.AddComponent<PlayAnimation>().clipToPlay = stage.GetClip("Rise");
        area.activateOnDroppedObject = new[] { stage.gameObject };
        Collider player = Controls.Instance.GetComponent<Collider>();
        Engine.Step(20);

        Press(KeyCode.E);
        Assert.True(Controls.Instance.HasLog());
        Assert.Equal("PickUpLog1", InGameUIManager.Instance.dialogController.clip.name);
        area.SendMessage("OnTriggerEnter", player);
        Engine.Step(15);
        Assert.True(area.barriers.gameObject.activeSelf && area.barriers.FindChild("Colliders").gameObject.activeSelf);
        area.SendMessage("OnTriggerExit", player);
        Engine.Step(15);
        // Leaving while still carrying the log lowers the barriers again.
        Assert.False(area.barriers.gameObject.activeSelf);

        area.SendMessage("OnTriggerEnter", player);
        Press(KeyCode.E);
        area.SendMessage("OnTriggerEnter", log.GetComponent<Collider>());
        Assert.True(stage.IsPlaying("Rise"));
        Engine.Step(80);
        Assert.True(log == null);
        InterrupteurController desk = GameObject.Find("PupitreLog").GetComponent<InterrupteurController>();
        Assert.Same(desk, OpenCurtainKineController.instance.pupitreLog);
        // xUnit compares the arrays element by element, so the desk must get exactly the log's
        // list of objects to activate.
        Assert.Equal(new[] { deskDoor }, desk.objectsToActivate);
        Assert.Equal(Vector3.one, desk.transform.localScale);
        area.SendMessage("OnTriggerExit", player);
        Engine.Step(15);
        // Unlike the earlier exit with the log in hand, leaving once the desk exists keeps the
        // barriers up.
        Assert.True(area.barriers.gameObject.activeSelf);

        OpenCurtainKineController.instance.SetLogPupitreUsable();
        Assert.True(desk.canBeUsed);
        // Assert.Same needs the very Controls.propsV2_Unlit instance, not a copy.
        Assert.Same(Controls.propsV2_Unlit, desk.transform.FindChild("Desk/Red_btn").GetComponent<Renderer>().sharedMaterial);
    }
}

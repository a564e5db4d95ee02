/*
 * Exercises door logic: a PorteScript door that is switched on through its trigger and then opened
 * and closed by the player, a door gated by pressure plates, and a DoorLock with a DoorManager
 * opening two Door objects. The Door helper builds the full child hierarchy that PorteScript looks
 * up, and Leaf reads back the material PorteScript puts on a leaf. Each test loads level 1 first,
 * and steps twice before acting so that startup code runs.
 */
using UnityEngine;
using Xunit;

// PorteScript doors driven by a switch, the player and plates; DoorLock and DoorManager.
public class DoorTests : TestHost
{
    /// <summary>
    /// Builds a door tagged "Porte" with an AudioSource, a Mesh child holding the "Open" clip and
    /// two leaf renderers under porte1, a closed OcclusionPortal, and an ActivateTrigger box
    /// collider. BlocSwitchs is left empty, so the door has no plates unless a test assigns some.
    /// </summary>
    static PorteScript Door(string name, Vector3 position)
    {
        GameObject go = Kit.At(name, position, typeof(AudioSource));
        go.tag = "Porte";
        GameObject mesh = Scenes.Child(go, "Mesh");
        Scenes.Anim(mesh, "Open");
        GameObject leaves = Scenes.Child(mesh, "porte1");
        Scenes.Child(leaves, "droite", typeof(MeshRenderer));
        Scenes.Child(leaves, "gauche", typeof(MeshRenderer));
        Scenes.Child(go, "Portal", typeof(OcclusionPortal)).GetComponent<OcclusionPortal>().open = false;
        Scenes.Child(go, "ActivateTrigger", typeof(BoxCollider));
        var door = go.AddComponent<PorteScript>();
        door.openSound = Scenes.Sound("DoorOpen");
        door.closeSound = Scenes.Sound("DoorClose");
        door.BlocSwitchs = new GameObject[0];
        return door;
    }

    /// <summary>
    /// Returns the right leaf's shared material, which the tests compare by reference with
    /// Controls.propsV1 and propsV2 to read the door's powered look.
    /// </summary>
    static Material Leaf(PorteScript door) { return door.transform.Find("Mesh/porte1/droite").GetComponent<MeshRenderer>().sharedMaterial; }

    [Fact]
    public void AnAutomaticDoorTurnsGreenWhenItsTriggerIsSwitchedOnThenOpensAndClosesForThePlayer()
    {
        LoadLevel(1);
        PorteScript door = Door("PorteAuto", new Vector3(10f, 0f, 10f));
        GameObject trigger = door.transform.Find("ActivateTrigger").gameObject;
        // The trigger starts inactive so that the door counts as unpowered until the switch,
        // through objectsToEnableOnly, turns the trigger back on.
        trigger.SetActive(false);
        InterrupteurController sw = Kit.Switch(new Vector3(8f, 1f, 10f));
        sw.objectsToEnableOnly = new[] { trigger };
        Engine.Step(2);
        Assert.Same(Controls.propsV2, Leaf(door));

        // LaserHit enables the trigger at once, and the leaf material changes from propsV2 to
        // propsV1 in the same frame, before any step.
        sw.LaserHit();
        Assert.Same(Controls.propsV1, Leaf(door));
        Kit.Enter(Controls.Instance.gameObject, trigger.GetComponent<Collider>());
        Engine.Step(30);
        Animation anim = door.transform.Find("Mesh").GetComponent<Animation>();
        var portal = door.GetComponentInChildren<OcclusionPortal>();
        // Opening plays "Open" forward (speed above zero) and opens the portal.
        Assert.True(door.open && anim.IsPlaying("Open") && anim["Open"].speed > 0f && portal.open);
        Assert.Same(door.openSound, door.GetComponent<AudioSource>().clip);

        Kit.Exit(Controls.Instance.gameObject, trigger.GetComponent<Collider>());
        Engine.Step(20);
        // Closing plays the same clip backwards, so the clip is still playing but with negative
        // speed, and the portal stays open until the clip finishes about 45 steps later.
        Assert.True(!door.open && anim.IsPlaying("Open") && anim["Open"].speed < 0f && portal.open);
        Assert.Same(door.closeSound, door.GetComponent<AudioSource>().clip);
        Engine.Step(45);
        Assert.False(portal.open);
        // The leaf keeps propsV1 after closing because the trigger is still switched on.
        Assert.Same(Controls.propsV1, Leaf(door));
    }

    [Fact]
    public void ADoorOpensWhenAllItsPlatesAreOnAndClosesWhenOneIsFreed()
    {
        LoadLevel(1);
        PorteScript door = Door("Porte", new Vector3(10f, 0f, 10f));
        door.m_lock = Scenes.Child(door.gameObject, "Lock");
        UISprite icon = Scenes.Child(door.m_lock, "Icon", typeof(UISprite)).GetComponent<UISprite>();
        door.BlocSwitchs = new[] { Kit.Plate(new Vector3(14f, 0f, 10f), door.gameObject), Kit.Plate(new Vector3(16f, 0f, 10f), door.gameObject) };
        Collider cube = Kit.Cube();
        Engine.Step(2);

        // With one of two plates pressed the door stays shut; it opens only when the second plate
        // is pressed too.
        Kit.Enter(door.BlocSwitchs[0], cube);
        Assert.False(door.open);
        Kit.Enter(door.BlocSwitchs[1], cube);
        Assert.True(door.open);
        Assert.Equal<Color>(new Color32(144, 255, 144, 255), icon.color);
        // A repeated check with every plate still pressed must not toggle the door closed.
        door.CheckBlocSwitchs(); // checked again while every plate is still on
        Assert.True(door.open);

        // Freeing either plate closes the door and turns the lock icon from (144,255,144) to
        // (255,64,64).
        Kit.Exit(door.BlocSwitchs[0], cube);
        Assert.False(door.open);
        Assert.Equal<Color>(new Color32(255, 64, 64, 255), icon.color);
    }

    [Fact]
    public void AnotherCubePassingOverAPressedPlateLeavesItsDoorOpen()
    {
        LoadLevel(1);
        PorteScript door = Door("Porte", new Vector3(10f, 0f, 10f));
        GameObject plate = Kit.Plate(new Vector3(14f, 0f, 10f), door.gameObject);
        door.BlocSwitchs = new[] { plate };
        Collider cube = Kit.Cube(), other = Kit.Cube();
        Engine.Step(2);

        Kit.Enter(plate, cube);
        // A second cube entering and leaving the pressed plate must not release it; only the exit
        // of the first cube closes the door.
        Kit.Enter(plate, other);
        Kit.Exit(plate, other);
        Assert.True(door.open && plate.GetComponent<BlocSwitchScript>().activated);
        Kit.Exit(plate, cube);
        Assert.False(door.open);
    }

    [Fact]
    public void ADoorLockTurnsGreenThenRedAndADoorManagerOpensBothItsDoors()
    {
        LoadLevel(1);
        GameObject doorLock = Kit.At("DoorLock", new Vector3(10f, 2f, 10f), typeof(AudioSource), typeof(DoorLock));
        UISprite sprite = Scenes.Child(doorLock, "Icon", typeof(UISprite)).GetComponent<UISprite>();
        sprite.gameObject.SetActive(false);
        doorLock.GetComponent<AudioSource>().clip = Scenes.Sound("Unlock");
        var manager = Kit.At("DoorManager", new Vector3(10f, 0f, 12f), typeof(BoxCollider), typeof(DoorManager)).GetComponent<DoorManager>();
        manager.door1 = Kit.At("Door1", new Vector3(9f, 0f, 12f), typeof(Door)).GetComponent<Door>();
        manager.door2 = Kit.At("Door2", new Vector3(11f, 0f, 12f), typeof(Door)).GetComponent<Door>();
        Scenes.Anim(manager.door1.gameObject, "Open");
        Scenes.Anim(manager.door2.gameObject, "Open");

        // After the 0.5 delay and 35 steps, the lock's hidden icon is shown in (60,255,60) and its
        // unlock clip is playing; Deactivate then turns the icon to (255,60,60).
        InterrupteurController.AskForKineEvent(doorLock, 0.5f);
        Engine.Step(35);
        Assert.True(sprite.gameObject.activeSelf && doorLock.GetComponent<AudioSource>().isPlaying);
        Assert.Equal<Color>(new Color32(60, 255, 60, 255), sprite.color);
        doorLock.GetComponent<DoorLock>().Deactivate();
        Assert.Equal<Color>(new Color32(255, 60, 60, 255), sprite.color);

        // The player entering the manager's collider starts "Open" on both doors within 10 steps.
        Kit.Enter(manager.gameObject, Kit.PlayerCollider);
        Engine.Step(10);
        Assert.True(manager.door1.GetComponent<Animation>().IsPlaying("Open") && manager.door2.GetComponent<Animation>().IsPlaying("Open"));
    }
}

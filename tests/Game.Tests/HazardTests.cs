/*
 * Checks the hazards that damage the player. A switched-on saw runs along its waypoints, two hits
 * from it kill, and a second switch turns it off. A constant laser deals 34 damage each time it
 * hits, no more than about once a second. A god-ray laser moves between waypoints, blinks on its
 * timer and plays a dialog on its first hit. LaserAndSwitch builds a laser in front of the player
 * and a switch that targets it. The asserts that rely on time use step counts on either side of
 * each threshold.
 */
using UnityEngine;
using Xunit;
using Achievements = Trollpants.CloudOnce.Achievements;

// Saws and lasers that hurt the player.
public class HazardTests : TestHost
{
    [Fact]
    public void ASawFollowsItsWaypointsWithTheirWaitsAndTwoHitsKillThePlayer()
    {
        LoadLevel(1);
        Kit.SignIn();
        GameObject[] points = Kit.Waypoints(0.5f, new Vector3(20f, 1f, 0f), new Vector3(20f, 1f, 6f));
        // The saw is built inactive so that its script's fields are set before activation.
        GameObject saw = Scenes.Inactive(null, "Saw", typeof(AudioSource), typeof(BoxCollider));
        saw.tag = "Scie";
        saw.transform.position = new Vector3(20f, 1f, -3f);
        Scenes.Child(saw, "Scie", typeof(RotationScie));
        var script = saw.AddComponent<ScieScript>();
        script.movingSaw = true;
        script.movingSpeed = 6f;
        script.currentWaypoint = points[0];
        script.scieSound = Scenes.Sound("Saw", 10f);
        saw.SetActive(true);
        InterrupteurController sw = Kit.Switch(new Vector3(18f, 1f, 0f), saw);
        Engine.Step(2);

        sw.LaserHit();
        // Fifty steps at speed 6 bring the saw the 3 units to the first waypoint with its sound
        // playing; 30 more steps put it partway to the second.
        Engine.Step(50);
        Assert.True(Vector3.Distance(points[0].transform.position, saw.transform.position) < 0.1f);
        Assert.True(saw.GetComponent<AudioSource>().isPlaying);
        Engine.Step(30);
        Assert.InRange(saw.transform.position.z, 1f, 5f);

        Kit.Enter(saw, Kit.PlayerCollider);
        // One saw hit halves the health to 50, and the second hit kills the player and unlocks
        // sawMassacre.
        Assert.Equal(50f, Controls.Instance.GetHp());
        Assert.False(Achievements.sawMassacre.IsUnlocked);
        Kit.Enter(saw, Kit.PlayerCollider);
        Assert.False(Controls.Instance.GetAlive());
        Assert.True(Achievements.sawMassacre.IsUnlocked);

        // A second LaserHit stops the saw where it is and turns off both its sound and its
        // collider.
        sw.LaserHit();
        Vector3 stopped = saw.transform.position;
        Engine.Step(30);
        Assert.Equal(stopped, saw.transform.position);
        Assert.False(saw.GetComponent<AudioSource>().isPlaying || saw.GetComponent<BoxCollider>().enabled);
    }

    // A laser aimed along -z at a point in front of the player, turned on by a switch beside it.
    static InterrupteurController LaserAndSwitch(string name, Vector3 offset, out Laser_H_Controller laser)
    {
        GameObject go = Scenes.Inactive(null, name, typeof(LineRenderer), typeof(AudioSource), typeof(Laser_H_Controller));
        go.tag = "Laser";
        go.transform.position = Controls.Instance.transform.position + offset;
        go.transform.rotation = Quaternion.LookRotation(Vector3.back);
        laser = go.GetComponent<Laser_H_Controller>();
        laser.constant = true;
        laser.laserSound = Scenes.Sound("Laser", 10f);
        // The switch sits 4 units to the +x side of the laser and targets it.
        return Kit.Switch(go.transform.position + new Vector3(4f, 0f, 0f), go);
    }

    [Fact]
    public void ASwitchedOnLaserHurtsThePlayer34AtMostOnceASecondAndItsKillUnlocksLaserSurgery()
    {
        LoadLevel(1);
        Kit.SignIn();
        InterrupteurController sw = LaserAndSwitch("Laser", new Vector3(0f, 0.5f, 8f), out Laser_H_Controller laser);
        Engine.Step(2);
        float offset = Laser_H_Controller.m_laserMaterial.mainTextureOffset.x;

        sw.LaserHit();
        Engine.Step(1);
        // The first hit lands within a single step: 100 − 34 = 66.
        Assert.Equal(66f, Controls.Instance.GetHp());
        Assert.True(laser.GetComponent<LineRenderer>().enabled && laser.GetComponent<AudioSource>().isPlaying);
        // The beam ends at the player, 0.5 units past the player's z to 2 decimal places, rather
        // than running on.
        Assert.Equal(Controls.Instance.transform.position.z + 0.5f, laser.GetComponent<LineRenderer>().GetPosition(1).z, 2);
        Engine.Step(50);
        // Fifty steps later there is still only one hit; 15 more steps cross about a second and 66
        // − 34 = 32.
        Assert.Equal(66f, Controls.Instance.GetHp());
        Engine.Step(15);
        Assert.Equal(32f, Controls.Instance.GetHp());
        // The shared laser material's texture offset scrolls by more than 0.5 over the 66 steps.
        Assert.True(Laser_H_Controller.m_laserMaterial.mainTextureOffset.x > offset + 0.5f);
        Assert.False(Achievements.laserSurgery.IsUnlocked);
        Engine.Step(60);
        // The third hit takes the health from 32 to below zero, which kills the player and unlocks
        // laserSurgery.
        Assert.False(Controls.Instance.GetAlive());
        Assert.True(Achievements.laserSurgery.IsUnlocked);
    }

    [Fact]
    public void AGodRayWaitsThenMovesToItsWaypointBlinksOnItsTimerAndItsFirstHitPlaysItsDialog()
    {
        LoadLevel(1);
        // FirstGodrayHit makes the next god-ray hit play its first-hit dialog.
        Controls.FirstGodrayHit = true;
        InterrupteurController sw = LaserAndSwitch("GodRay", new Vector3(-3f, 0.5f, 8f), out Laser_H_Controller laser);
        // The first waypoint lies 3 units to the +x side, which brings the beam level with the
        // player; the second is the laser's own starting point.
        GameObject[] points = Kit.Waypoints(0.5f, laser.transform.position + new Vector3(3f, 0f, 0f), laser.transform.position);
        laser.movingLaser = true;
        laser.movingSpeed = 6f;
        laser.currentWaypoint = points[0];
        laser.constant = false;
        laser.offDuration = laser.onDuration = 1.5f;
        LineRenderer line = laser.GetComponent<LineRenderer>();
        Engine.Step(2);

        sw.LaserHit();
        Engine.Step(25);
        Assert.True(line.enabled && laser.transform.position == points[1].transform.position);
        // While it waits at its start, 3 units to the side, the beam misses the player and health
        // stays at 100.
        Assert.Equal(100f, Controls.Instance.GetHp());
        Engine.Step(40);
        Assert.True(Vector3.Distance(points[0].transform.position, laser.transform.position) < 0.2f);
        // Once the beam has reached the first waypoint it hits: health drops to 66 and the
        // GodRayFirstHit1 dialog plays.
        Assert.Equal(66f, Controls.Instance.GetHp());
        Assert.Contains("GodRayFirstHit1", InGameUIManager.dialogsPlayed);
        Engine.Step(30);
        // With constant off, the beam goes dark on its 1.5 s timer and comes back on later.
        Assert.False(line.enabled);
        Engine.Step(100);
        Assert.True(line.enabled);

        sw.LaserHit();
        // A second LaserHit turns off the beam, the laser's activated flag and its sound all at
        // once.
        Assert.False(line.enabled || laser.activated || laser.GetComponent<AudioSource>().isPlaying);
    }
}

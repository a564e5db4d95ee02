/*
 * Fires one laser projectile from an origin 2 up and 10 along z from the player's shoot target,
 * aimed at that target. Init with 40 takes hp from 100 to 60, and the shot is destroyed within 30
 * frames.
 */
using UnityEngine;
using Xunit;

public class ProjectileTests : TestHost
{
    [Fact]
    public void ACameraShotDamagesThePlayerItIsAimedAt()
    {
        LoadLevel(1);
        var origin = new GameObject("ProjectileOrigin");
        origin.transform.position = Controls.Instance.GetShootTargetPosition() + new Vector3(0f, 2f, 10f);
        origin.transform.LookAt(Controls.Instance.GetShootTargetPosition());
        var shot = new GameObject("Shot");
        shot.transform.parent = origin.transform;

        shot.AddComponent<CameraLaserProjectile>().Init(50f, 40);
        Engine.Step(30);

        Assert.Equal(60f, Controls.Instance.GetHp());
        Assert.True(shot == null);
    }
}

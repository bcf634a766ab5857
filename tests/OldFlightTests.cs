/*
 * Flies the plane with PlayerMovementPlaneOld by swapping controllers after the player is placed
 * in the sky. It checks the older controller's dive camera and nose-down pitch, its glide slow
 * motion at time scale 0.65, and whether casual mode steers toward the camera's aim. The aircraft
 * demo test reads throttle and brakes from the demo's text line and checks flaps and wheel brakes
 * on the components.
 */
using UnityEngine;
using Xunit;

public class OldFlightTests : Flight
{
    static PlayerMovementPlaneOld Old => Player.GetComponent<PlayerMovementPlaneOld>();

    /// <summary>Flies with the older controller, which the player keeps turned off, in place of the new one.</summary>
    void FlyOld()
    {
        Fly(Sky, new Vector3(0f, 0f, 30f));
        Run("disable Player PlayerMovementPlane", "enable Player PlayerMovementPlaneOld");
    }

    [Fact]
    public void OlderFlightController()
    {
        FlyOld();
        Run("hold Diving 1", "wait 0.5");
        Assert.Contains("camera: CM VcamDive", Screen());
        Assert.True(Player.transform.forward.y < -0.2f, "the nose goes down");
        Run("release Diving", "wait 0.5");
        Assert.Contains("camera: CM FreeLookPlane", Screen());
        Run("hold Gliding 1", "wait 0.3");
        Assert.Contains("timeScale: 0.65", Screen()); // slow motion
        Run("release Gliding", "wait 0.3");
        Assert.Contains("timeScale: 1", Screen());
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CasualMouseSteersTowardTheCameraAim(bool casual)
    {
        FlyOld();
        InputManager.Instance.isCasual = casual; // the title's writing phase turns it off
        Run("hold HorizontalCam 1", "wait 0.3", "release HorizontalCam", "wait 0.6");
        Assert.True(GameManager.Instance.mainCamera.transform.forward.x > 0.3f); // the camera looks right
        // With casual on, the plane's heading follows the camera to the right. With it off, the
        // heading stays under 0.3 to the right while the camera turns.
        Assert.Equal(casual, Player.transform.forward.x > 0.3f);
    }

    [Fact]
    public void AircraftDemo()
    {
        StartPlaying();
        var aircraft = Object.FindObjectOfType<AirplaneController>(true);
        Run("enable AircraftDemo", "frames 2");
        Assert.Contains("camera: CM VcamAircraft", Screen());
        // The demo text starts at zero speed, altitude and throttle with brakes off. Space sets
        // full throttle, and Space and B pressed again return both to these start values.
        Assert.Contains("text: V: 000 m/s / A: 0000 m / T: 0% / B: OFF", Screen());
        Run("key Space", "wait 2");
        Assert.Contains("T: 100%", Screen());
        Assert.DoesNotContain("V: 000", Screen()); // thrust gets it rolling
        Run("key F", "key B", "frames 2");
        Assert.Contains("B: ON", Screen());
        Assert.True(Find("FlapLeft").GetComponent<AeroSurface>().FlapAngle > 0f);
        Assert.All(aircraft.GetComponentsInChildren<WheelCollider>(), w => Assert.True(w.brakeTorque > 0f));
        Run("key Space", "key B", "frames 2");
        Assert.Contains("T: 0% / B: OFF", Screen());
    }
}

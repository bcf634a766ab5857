/*
 * Checks the two Cinemachine FreeLook cameras: which one is live, turning and inverted input,
 * orbit radii moving between styles, field of view with speed, water orbits, clamp zones and
 * recentring of the world far from the origin. BallCam and PlaneCam ask CameraManager for the
 * camera on each access. The class builds on Flight, whose Fly starts the plane in the air for the
 * last test.
 */
using Cinemachine;
using UnityEngine;
using Xunit;

public class CameraTests : Flight
{
    static CinemachineFreeLook BallCam => CameraManager.Instance.VcamBall;
    static CinemachineFreeLook PlaneCam => CameraManager.Instance.VcamPlane;

    [Fact]
    public void Camera()
    {
        StartPlaying();
        Assert.Contains("camera: CM FreeLookBall", Screen());
        float heading = BallCam.m_XAxis.Value;
        Run("hold HorizontalCam 1", "wait 0.3");
        // DeltaAngle takes the wrap at 180 into account, so a change from 170 to -170 counts as 20
        // degrees, not 340.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(heading, BallCam.m_XAxis.Value)) > 30f, "the live FreeLook turns");
        Assert.Equal(0f, PlaneCam.m_XAxis.m_InputAxisValue); // the other one gets no input
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheInvertOptionFlipsVerticalCameraInput()
    {
        StartPlaying();
        // Half vertical input for 0.2 s, one frame after release, and the change of the Y axis
        // value is returned.
        float Tilt()
        {
            float y = BallCam.m_YAxis.Value;
            Run("hold VerticalCam 0.5", "wait 0.2", "release VerticalCam", "frames 1");
            return BallCam.m_YAxis.Value - y;
        }
        float plain = Tilt();
        InputManager.Instance.cameraYInvertOption = true;
        // A negative product means the two tilts have opposite signs; a zero tilt fails as well.
        Assert.True(plain * Tilt() < 0f);
    }

    // CameraOrbitManager: grounded and slow, the plane's orbits close in on the crashed ones; in the air they go back.
    [Fact]
    public void PlaneOrbitsDriftAndTheMessageStyleHolds()
    {
        StartPlaying();
        var orbits = CameraOrbitManager.Instance;
        // Distance between the plane's top orbit radius and the top rig used when crashed.
        float Gap() => Mathf.Abs(PlaneCam.m_Orbits[0].m_Radius - orbits.topRigCrashed.y);
        float gap = Gap();
        Run("wait 1");
        Assert.True(Gap() < gap);
        gap = Gap();
        // Lifted 100 units up, the plane is in the air and the gap must grow again.
        Place(new Vector3(0f, 100f, 300f), Vector3.zero);
        Run("wait 0.5");
        Assert.True(Gap() > gap);
        orbits.ChangeOrbitStyle(0.3f, CameraOrbitManager.OrbitStyle.Message);
        Run("wait 1");
        // Compared to 3 decimal places.
        Assert.Equal(orbits.messageOrbitMid.m_Radius, PlaneCam.m_Orbits[1].m_Radius, 3); // held while falling
        orbits.ChangeOrbitStyle(0.3f, CameraOrbitManager.OrbitStyle.Default);
        Run("wait 0.5");
        Assert.NotEqual(orbits.messageOrbitMid.m_Radius, PlaneCam.m_Orbits[1].m_Radius, 3);
    }

    [Fact]
    public void FieldOfViewWidensWithSpeed()
    {
        StartPlaying();
        float resting = BallCam.m_Lens.FieldOfView;
        // Falling at 90 units per second must widen the view by more than 5 degrees within half a
        // second.
        Place(new Vector3(0f, 100f, 300f), new Vector3(0f, -90f, 0f));
        Run("wait 0.5");
        Assert.True(BallCam.m_Lens.FieldOfView > resting + 5f);
    }

    // In water the ball's orbits blend to WaterCam's, and WaterCamCheck lifts a camera pushed under the surface.
    [Fact]
    public void InWaterTheOrbitsWidenAndTheCameraStaysAbove()
    {
        StartPlaying();
        // wide is the water top rig, dry the current top radius; with dry 4 and wide 10 the check
        // below needs a radius above 7.
        float wide = BallCam.GetComponent<WaterCam>().topRig.y, dry = BallCam.m_Orbits[0].m_Radius;
        Place(new Vector3(0f, 1f, 750f), Vector3.zero);
        // Full downward input pushes the camera to the bottom rig before it is released.
        Run("hold VerticalCam -1", "wait 0.5", "release VerticalCam", "wait 2");
        Assert.True(BallCam.m_Orbits[0].m_Radius > (dry + wide) / 2f, "most of the way to the water orbit");
        Assert.True(BallCam.m_YAxis.Value > 0.05f, "pushed to the bottom rig, the camera climbed back");
    }

    [Fact]
    public void TheBallCameraIsClampedInAZone()
    {
        StartPlaying();
        var clamp = Find("BallCamClamp").GetComponent<ForceCameraAngle>();
        Place(new Vector3(0f, 0.5f, 425f), Vector3.zero);
        Run("hold HorizontalCam 1", "wait 1", "release HorizontalCam");
        // One second of full turning reaches the zone's limit, 25 degrees past its xAngle, to 1
        // decimal place.
        Assert.Equal(clamp.xAngle + 25f, BallCam.m_XAxis.Value, 1);
        Assert.False(BallCam.m_XAxis.m_Wrap);
        Place(new Vector3(0f, 0.5f, 470f), Vector3.zero);
        Run("frames 3");
        // Outside the zone the axis wraps again over the full range up to 180.
        Assert.True(BallCam.m_XAxis.m_Wrap && BallCam.m_XAxis.m_MaxValue == 180f);
    }

    [Fact]
    public void FarFromTheOriginTheWorldIsRecentred()
    {
        // Starting at z 150010 puts the plane just beyond the 150000 threshold.
        Fly(new Vector3(0f, 60f, 150010f), new Vector3(0f, 0f, 30f)); // beyond FloatingOrigin's 150000
        var root = Find("SceneRoot").transform;
        Run("wait 0.5");
        Assert.True(Player.rb.position.magnitude < 100f);
        // The course root must have moved back by nearly the same distance, so the player is
        // recentred and not teleported.
        Assert.True(root.position.z < -149900f, "the course moved with the player");
    }
}

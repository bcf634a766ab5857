/*
 * Play-mode tests that place the player, or a crate, at fixed points along the +Z course, drive it
 * with scripted input and waits through Run, and then assert on the rigidbody, the player state
 * and scene components. Most zone tests use FlyWithAndWithout, which flies the same start twice:
 * once shifted sideways and once on the course. The gap between the two runs is taken as the
 * zone's effect. Every test except the gravity one calls StartPlaying first.
 */
using BezierSolution;
using UnityEngine;
using Xunit;

public class ZoneTests : Play
{
    /// <summary>
    /// The offset is pure translation along X, so subtracting it back puts the side run's end
    /// position in the same frame as the course run's.
    /// </summary>
    static readonly Vector3 Aside = new Vector3(150f, 0f, 0f);

    /// <summary>
    /// Flies the plane at 30 along +Z from (x, 60, z) for the given seconds, first 150 to the side of the
    /// course (out of every zone), then on the course; returns both end states, the first one moved back.
    /// </summary>
    (Vector3 pos, Vector3 vel, Vector3 offPos, Vector3 offVel) FlyWithAndWithout(float x, float z, float seconds)
    {
        StartPlaying();
        // Turns the ball into a plane and waits 0.3 s before either flight is placed.
        Run("press Transform", "wait 0.3");
        var start = new Vector3(x, 60f, z);
        PlaceFlying(start + Aside, new Vector3(0f, 0f, 30f));
        Run("wait " + seconds);
        // Only the position is shifted back; velocity needs no correction because the offset is a
        // translation.
        Vector3 offPos = Player.rb.position - Aside, offVel = Player.rb.velocity;
        // The course run starts from the same speed and point, so the runs differ only by what the
        // course's zones do.
        PlaceFlying(start, new Vector3(0f, 0f, 30f));
        Run("wait " + seconds);
        return (Player.rb.position, Player.rb.velocity, offPos, offVel);
    }

    /// <summary>
    /// Gives the distance from p to the nearest point on the named spline; the out value that the
    /// search also returns is discarded.
    /// </summary>
    static float DistanceTo(string spline, Vector3 p) => Vector3.Distance(Find(spline).GetComponent<BezierSpline>().FindNearestPointTo(p, out _), p);

    [Fact]
    public void WindZonesAndPaths()
    {
        StartPlaying();
        // The jump pad throws the rolling ball toward its target, up and ahead.
        Place(new Vector3(0f, 0.5f, 1495f), Vector3.zero);
        // This input stays held through the force path section until the release below.
        Run("hold VerticalMovement 1");
        Assert.True(WaitFor(() => Player.rb.velocity.y > 5f, 2f), "launched");
        Assert.True(Player.rb.velocity.z > 5f);

        // The force path makes a plane of the ball and pulls it along its spline up to (0, 60, 1800).
        Place(new Vector3(0f, 0.5f, 1597f), new Vector3(0f, 0f, 5f));
        Assert.True(WaitFor(() => PlayerState.Instance.currentState == PlayerState.playerTransformationState.Plane, 2f));
        // Released only after the ball has become a plane on the force path.
        Run("release VerticalMovement");
        Assert.True(WaitFor(() => Player.rb.position.z > 1800f, 12f), "carried to the spline's end");
        // The spline ends at height 60, and 5 either side is allowed.
        Assert.InRange(Player.rb.position.y, 55f, 65f);

        // Then the air pusher speeds it up along +Z.
        float speed = Player.rb.velocity.z;
        Run("wait 1");
        // The speed was read when z first passed 1800, and it must rise by more than 3 one second
        // later.
        Assert.True(Player.rb.velocity.z > speed + 3f, "pushed by the wind");
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("AirPusher", 1815f, 0f, 0f, 1f)]
    [InlineData("AirPusherUp", 1950f, 0f, 1f, 0f)]
    [InlineData("ParkourBoost", 1995f, 0f, 0f, 1f)]
    [InlineData("SmokeAirPusher", 2836f, 0f, 1f, 0f)]
    [InlineData("EndDemoUpwind", 3420f, 0f, 1f, 0f)]
    public void AWindZonePushesThePlaneAlongItsWind(string zone, float z, float dx, float dy, float dz)
    {
        var r = FlyWithAndWithout(0f, z, 1f);
        // Only the velocity gained along the wind axis counts. For AirPusherUp (0, 1, 0), the
        // course run's vertical speed must beat the side run's by over 2 after 1 s.
        Assert.True(Vector3.Dot(r.vel - r.offVel, new Vector3(dx, dy, dz)) > 2f, zone + " pushes");
    }

    [Theory]
    [InlineData("ParkourPathSpline", 0f, 2110f)]
    [InlineData("RedLineSpline", 4f, 2205f)]
    [InlineData("ShortcutLineSpline", 0f, 2305f)]
    public void APathZoneSteersThePlaneOntoItsSpline(string spline, float x, float z)
    {
        var r = FlyWithAndWithout(x, z, 1.5f);
        // The course run must end at most half as far from the spline as the side run does.
        Assert.True(DistanceTo(spline, r.pos) < DistanceTo(spline, r.offPos) / 2f, spline + " steers");
    }

    [Theory]
    [InlineData("WindowIntroPath", 3295f)]
    [InlineData("EndSlowPath", 3495f)]
    public void ASlowingPathBleedsThePlanesSpeed(string zone, float z)
    {
        var r = FlyWithAndWithout(0f, z, 3.5f);
        // Compares speed magnitudes after 3.5 s, so any direction change is ignored.
        Assert.True(r.vel.magnitude < r.offVel.magnitude / 2f, zone + " slows");
        // The end path also takes the plane's shape effects away for good.
        Assert.Equal(zone == "EndSlowPath", Player.GetComponent<PaperShapeKey>() == null);
    }

    [Fact]
    public void ABiomeTweensFogDepthOfFieldAndWindThenBack()
    {
        StartPlaying();
        var fog = CameraManager.Instance.GetComponent<Kino.Fog>();
        var dof = CameraManager.Instance.GetComponent<HexBokeh>();
        var wind = GlobalWindManager.Instance;
        float fogDefault = fog._startDistance, dofDefault = dof.focalLength;
        var biome = Find("Biome").GetComponent<BiomeMetrics>();

        Run("press Transform", "wait 0.3");
        PlaceFlying(new Vector3(0f, 60f, 2650f), new Vector3(0f, 0f, 1f));
        Run("wait 0.5");
        // InRange needs ppFogDistance ≤ value ≤ fogDefault − 1. A value strictly between the two
        // shows a tween still under way 0.5 s in, rather than a jump.
        Assert.InRange(fog._startDistance, biome.ppFogDistance, fogDefault - 1f);
        Run("wait 1");
        // After 1.5 s in the biome the tween has finished and the values match exactly.
        Assert.Equal(biome.ppFogDistance, fog._startDistance);
        Assert.Equal(biome.dofHexDistance, dof.focalLength);
        Assert.Equal(biome.globalWindDir, wind.globalWindDir);
        Assert.Equal(biome.globalWindStrength, wind.globalWindStrength);
        Assert.True(wind.psWind.activeSelf);
        Assert.True(Player.rb.velocity.x > 0.5f, "the wind pushes along +X");

        // z 2550 lies outside the biome, and 1.5 s is given for everything to tween back.
        PlaceFlying(new Vector3(0f, 60f, 2550f), new Vector3(0f, 0f, 1f));
        Run("wait 1.5");
        Assert.Equal(fogDefault, fog._startDistance);
        Assert.Equal(dofDefault, dof.focalLength);
        Assert.Equal(Vector3.zero, wind.globalWindDir);
        Assert.False(wind.psWind.activeSelf);
    }

    [Fact]
    public void TheFlyingPathCarriesThePlayerAndTheFlockUntilItsEnd()
    {
        StartPlaying();
        var path = Find("FlyingPath").GetComponent<FlyingPath>();
        var changer = Find("FlyingPathChanger").GetComponent<FlyingPathChanger>();
        Place(new Vector3(0f, 60f, 2395f), new Vector3(0f, 0f, 30f));
        Run("wait 0.6");
        Assert.Equal(PlayerState.playerTransformationState.Plane, PlayerState.Instance.currentState);
        Assert.True(Player.pMPlane.lockedPowers);
        // After 0.6 s the speed must already exceed 50.
        Assert.True(Player.rb.velocity.magnitude > 50f, "sped toward 80 along the path");

        Assert.True(WaitFor(() => Player.rb.position.z > 2510f, 3f));
        // Past 2510 the changer's values have been copied onto the path.
        Assert.Equal(changer.pathSpeed, path.pathSpeed);
        Assert.Equal(changer.pathFidelityMultiplier, path.pathFidelityMultiplier);

        Assert.True(WaitFor(() => Player.rb.position.z > 2600f, 3f));
        // Past 2600 the path has ended: powers are unlocked and the flock is switched off.
        Assert.False(Player.pMPlane.lockedPowers);
        Assert.False(Find("BoidManager").GetComponent<BoidManager>().enabled);
        Assert.All(BoidManager.Instance.boids, b => Assert.False(b.gameObject.activeSelf));
    }

    [Fact]
    public void CustomGravityPullsItsBodyHarderThanGravity()
    {
        var crate = Find("GravityCrate").GetComponent<Rigidbody>();
        crate.position = new Vector3(20f, 50f, 1450f);
        crate.velocity = Vector3.zero;
        // Free fall for 0.5 s gives g·0.5, and three times that is expected within ±0.2. Since g.y
        // is negative, the 3.2 bound is the lower one.
        Run("wait 0.5");
        // Gravity plus gravityScale 2 times more: three times a free fall's speed.
        Assert.InRange(crate.velocity.y, Physics.gravity.y * 0.5f * 3.2f, Physics.gravity.y * 0.5f * 2.8f);
    }
}

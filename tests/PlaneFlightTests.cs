/*
 * Flight gives the plane tests a common start: play the intro, press Transform and, one frame
 * later, place the plane heading along its velocity. The tests then check gliding, mouse steering
 * and paper bending, pitch against stick, mouse and invert option, and wing levelling. Further
 * tests cover the weight upgrade, speed trails, the low-flight sound and shore spray, air flow
 * over waves against ground, and boost charging and spending. Several build their own objects with
 * SceneBuilder and read components directly instead of screen text.
 */
using UnityEngine;
using Xunit;

/// <summary>Plays the start, turns into the plane (flight unlocks during the launch) and flies it from a spot.</summary>
public abstract class Flight : Play
{
    /// <summary>High above the ground of the air section, before its zones.</summary>
    protected static readonly Vector3 Sky = new Vector3(0f, 60f, 1320f);

    protected void Fly(Vector3 at, Vector3 velocity)
    {
        StartPlaying();
        Run("press Transform", "frames 1");
        PlaceFlying(at, velocity);
    }
}

public class PlaneFlightTests : Flight
{
    [Fact]
    public void PlaneFlight()
    {
        Fly(Sky, new Vector3(0f, 0f, 30f));
        Run("wait 0.5");
        Assert.Contains("player: Plane", Screen());
        Assert.True(Player.rb.position.z > Sky.z + 10f, "the plane glides on");
        Assert.True(Player.pMPlane.ptsSpeed.trails.TrueForAll(t => t.isEmitting), "speed trails at 30");
        Run("hold HorizontalMouseMovement -1", "wait 0.5");
        Assert.True(Player.transform.forward.x > 0.2f, "the mouse turns the plane");
        Assert.True(PaperShapeKey.Instance.skinnedMesh.GetBlendShapeWeight(4) > 10f, "the paper bends into the turn");
        Assert.Empty(Errors);
    }

    // The mouse's vertical axis comes negated from InputManager; the invert option flips either.
    [Theory]
    [InlineData("joystick", "VerticalMovement", false, true)]
    [InlineData("joystick", "VerticalMovement", true, false)]
    [InlineData("mouse", "VerticalMouseMovement", false, false)]
    [InlineData("mouse", "VerticalMouseMovement", true, true)]
    public void PitchFollowsTheStickOrTheMouseAndTheInvertOption(string device, string axis, bool invert, bool noseUp)
    {
        Fly(Sky, new Vector3(0f, 0f, 30f));
        InputManager.Instance.planeYInvertOption = invert;
        Run("controller " + device, "hold " + axis + " 1", "wait 0.3");
        float pitch = Player.transform.forward.y;
        Assert.True(Mathf.Abs(pitch) > 0.1f);
        // Pitch is the y of the forward vector, positive meaning nose up; a size of at least 0.1
        // is what counts as a response.
        Assert.Equal(noseUp, pitch > 0f);
    }

    [Fact]
    public void WithoutInputTheWingsLevelOut()
    {
        Fly(Sky, new Vector3(0f, 0f, 30f));
        // A 40 degree bank is set on the body. The angle two frames later is the reference, and
        // one second on it must be under 80 percent of that.
        Player.rb.rotation = Quaternion.Euler(0f, 0f, 40f);
        Run("frames 2");
        float banked = Mathf.Abs(Player.pMPlane.RollAngle);
        Run("wait 1");
        Assert.True(Mathf.Abs(Player.pMPlane.RollAngle) < banked * 0.8f);
    }

    [Fact]
    public void TheWeightUpgradeMakesThePlaneSinkFaster()
    {
        Fly(Sky, new Vector3(0f, 0f, 30f));
        Run("wait 1");
        float light = Sky.y - Player.rb.position.y;
        // With the weight multiplier at 1, the same second flown again from Sky must drop at least
        // 0.5 units more than the first run.
        UpgradeManager.Instance.planeWeightUpgradeMult = 1f;
        PlaceFlying(Sky, new Vector3(0f, 0f, 30f));
        Run("wait 1");
        Assert.True(Sky.y - Player.rb.position.y > light + 0.5f);
    }

    [Theory]
    [InlineData(35f, true)]
    [InlineData(15f, false)]
    public void SpeedTrailsShowAbove25(float speed, bool shown)
    {
        Fly(Sky, new Vector3(0f, 0f, speed));
        Run("frames 3");
        Assert.Equal(shown, Player.pMPlane.ptsSpeed.trails.TrueForAll(t => t.isEmitting));
    }

    [Fact]
    public void TheLowFlightSoundFadesWithHeightAndTheShoreSprays()
    {
        Fly(new Vector3(0f, 2f, 1320f), new Vector3(0f, 0f, 30f));
        Run("frames 2");
        float low = SoundManager.Instance.planeBelow.volume;
        PlaceFlying(new Vector3(0f, 5f, 1320f), new Vector3(0f, 0f, 30f));
        Run("frames 2");
        Assert.True(SoundManager.Instance.planeBelow.volume < low * 0.5f, "quieter higher up");

        // Over the shore toward the water basin: the centre ray hits ground, the wingtip rays water.
        PlaceFlying(new Vector3(0f, 3f, 805f), new Vector3(0f, 0f, -30f));
        Run("frames 3");
        Assert.Empty(Errors);
        // Flying toward -z from 805, the right ground particle ends below z 800, on the basin's
        // side of the shore.
        Assert.True(GroundWindEffect.Instance.particleGroundRight.transform.position.z < 800f);
    }

    [Fact]
    public void WavesHoldTheAirFlowAsGroundAtTheSameHeightDoes()
    {
        Fly(Sky, new Vector3(0f, 0f, 30f));
        var pond = SceneBuilder.Box("Pond", null, new Vector3(500f, -5f, 0f), new Vector3(20f, 10f, 20f), true, 4).gameObject;
        // The pond is disabled while WaterPositionY is added and given its wave material, then
        // enabled, so the component is set up before it becomes active.
        pond.SetActive(false);
        pond.AddComponent<WaterPositionY>().waterMat = SceneBuilder.WaveMaterial("PondMaterial", 0.5f, 0f);
        pond.SetActive(true);
        float wave = pond.GetComponent<WaterPositionY>().CheckPosition(new Vector3(500f, 0f, 0f)).y;
        Assert.True(Mathf.Abs(wave) > 0.1f);
        // A box 10 high centred at wave minus 5 has its top at the wave height measured at x 500.
        // Both air flows then sit 3 units above surfaces at the same level.
        SceneBuilder.Box("Bank", null, new Vector3(540f, wave - 5f, 0f), new Vector3(20f, 10f, 20f), false);
        Rigidbody overWater = AirFlow(new Vector3(500f, 3f, 0f)), overGround = AirFlow(new Vector3(540f, 3f, 0f));
        Run("frames 3");
        Assert.True(overGround.velocity.magnitude > 1f);
        Assert.InRange(overWater.velocity.y, overGround.velocity.y - 0.01f, overGround.velocity.y + 0.01f);
    }

    /// <summary>A light body whose only force is the air flow of a RaycastAirFlow on it.</summary>
    static Rigidbody AirFlow(Vector3 at)
    {
        var go = SceneBuilder.Object("AirFlow", null, at);
        var rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        // With gravity off and a 0.01 mass, the air flow's force alone moves the body quickly
        // enough to show a difference within three frames.
        rb.mass = 0.01f;
        go.AddComponent<RaycastAirFlow>().rb = rb;
        return rb;
    }

    [Fact]
    public void FlyingLowRechargesTheBoostAndJumpSpendsAFullSlot()
    {
        Fly(Sky, new Vector3(0f, 0f, 40f));
        var slots = BoostReloadManager.Instance.lerpBoosts;
        Run("wait 0.5");
        Assert.Equal(0f, slots[0]); // high above the ground nothing charges
        for (int i = 0; i < 7; i++) // 3.5 s within 6 units of the ground
        {
            PlaceFlying(new Vector3(0f, 4f, 1320f), new Vector3(0f, 0f, 40f));
            Run("wait 0.5");
        }
        Assert.Equal(1f, slots[0]);
        var sfx = SoundManager.Instance.playerAss;
        int sounds = sfx.oneShotCount;
        float speed = Player.rb.velocity.magnitude;
        Run("frames 1", "press Jump"); // (a press on a frame without a physics step is lost: see the report)
        // HasAvailableBoost turning false right after the press shows the one full slot was spent,
        // and the extra one-shot sound marks the launch.
        Assert.False(BoostReloadManager.Instance.HasAvailableBoost());
        Assert.Equal(sounds + 1, sfx.oneShotCount);
        Run("wait 0.3");
        Assert.True(Player.rb.velocity.magnitude > speed + 5f, "the launch");
        // Two more presses with no full slot left must play no sound, so the count stays one above
        // its start.
        Run("press Jump", "frames 1", "press Jump");
        Assert.Equal(sounds + 1, sfx.oneShotCount); // no full slot: no launch
    }
}

/*
 * Checks the flag through Play's scripted commands. After the launch the player is placed beside
 * the flag over the gap and must enter the Flag state, stay on the cloth and be drawn toward the
 * flag's spline. A jump there makes the flag's material bounce, read through FlagBounce, and the
 * bounce is back to 0 within 0.7 s. Two further tests add a second flag overhead and land a plane
 * on the flag.
 */
using UnityEngine;
using Xunit;

public class FlagTests : Play
{
    /// <summary>
    /// Reads the jump blend of the scene flag's material, where 0 means no bounce, so a jump made
    /// before reaching the flag must leave it at 0.
    /// </summary>
    static float FlagBounce => Find("Flag").GetComponent<RedFlagPosition>().flagMat.GetFloat("_JumpLerp");

    // A press held 0.1 s: the ball reads the jump in FixedUpdate, which a single frame may not run.
    void Jump() => Run("hold Jump", "wait 0.1", "release Jump");

    [Fact]
    public void Flags()
    {
        StartPlaying();
        Jump();
        Run("wait 0.1");
        Assert.Equal(0f, FlagBounce);

        // Once landed: beside the flag's spline (x 0) over the gap, held on the cloth (top y 2) and pulled toward it.
        Run("wait 1");
        Place(new Vector3(5f, 3f, 920f), new Vector3(0f, 0f, 2f));
        Run("wait 1.5");
        Assert.Equal(PlayerState.playerEnvironmentState.Flag, PlayerState.Instance.currentEnvironmentState);
        Assert.InRange(Player.rb.position.y, 1.5f, 4f);
        Assert.True(Player.rb.position.x < 4f, "pulled toward the spline");

        Jump();
        Assert.True(FlagBounce > 0.5f, "the flag bounces");
        Run("wait 0.7");
        Assert.Equal(0f, FlagBounce);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AFlagOverheadLeavesTheFlagBelowInCharge()
    {
        StartPlaying();
        Run("wait 1");
        Place(new Vector3(0f, 3f, 920f), new Vector3(0f, 0f, 2f));
        Run("wait 0.5");
        var above = SceneBuilder.Box("FlagAbove", null, new Vector3(0f, 12f, 950f), new Vector3(20f, 2f, 100f), true, 19).gameObject;
        above.AddComponent<RedFlagPosition>().flagMat = Find("Flag").GetComponent<RedFlagPosition>().flagMat;
        Place(new Vector3(5f, 3f, 930f), new Vector3(0f, 0f, 2f));
        Run("wait 1.5");
        Assert.True(Player.rb.position.x < 4f, "pulled toward the spline of the flag below");
    }

    [Fact]
    public void APlaneOnTheFlagBecomesABallAfterHalfASecond()
    {
        StartPlaying();
        Run("press Transform", "wait 0.3");
        PlaceFlying(new Vector3(0f, 3f, 950f), new Vector3(0f, 0f, 10f));
        // WaitFor steps frame by frame for up to 1 s, so the later waits count from when the Flag
        // state began: still a plane at 0.4 s, a ball by 0.7 s.
        Assert.True(WaitFor(() => PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Flag, 1f));
        Run("wait 0.4");
        Assert.Equal(PlayerState.playerTransformationState.Plane, PlayerState.Instance.currentState);
        Run("wait 0.3");
        Assert.Equal(PlayerState.playerTransformationState.Ball, PlayerState.Instance.currentState);
    }
}

/*
 * Drives the ball form with scripted input and checks rolling, jumping, late jumps off an edge,
 * jump height, ink drag and the jelly squash. The constructor hooks a counter to the static
 * PlayerMovementBall.OnJump event, so jumps counts only the jumps raised while this test runs.
 * Each test calls StartPlaying first, then feeds Run command strings such as hold, release, wait
 * (seconds) and frames (count), and reads the player's rigidbody between steps.
 */
using System;
using UnityEngine;
using Xunit;

public class BallTests : Play, IDisposable
{
    /// <summary>
    /// Starts at zero because xUnit builds a new instance for each test.
    /// </summary>
    int jumps;

    public BallTests() => PlayerMovementBall.OnJump += Jumped;

    void Jumped() => jumps++;

    void IDisposable.Dispose()
    {
        // The event is static, so an unhooked handler would keep an old test instance counting
        // jumps from later tests.
        PlayerMovementBall.OnJump -= Jumped;
        // Resolves to the base class's Dispose, not this explicit interface method, so there is no
        // recursion.
        Dispose();
    }

    /// <summary>
    /// Read fresh from the ball's first material on each access; a component below 1 means squashed
    /// along that axis, which the squash test relies on.
    /// </summary>
    static Vector4 Jelly => Player.mRBall.materials[0].GetVector("_WorldScale");

    [Fact]
    public void Ball()
    {
        StartPlaying();
        Assert.True(Player.rb.velocity.magnitude < 0.5f, "the launched ball has come to rest");
        float z = Player.rb.position.z;
        // One second of full forward input must carry the ball more than 2 units along +Z.
        Run("hold VerticalMovement 1", "wait 1", "release VerticalMovement");
        Assert.True(Player.rb.position.z > z + 2f, "it rolls forward, away from the camera");
        Run("hold Jump", "wait 0.3", "release Jump");
        Assert.Equal(1, jumps);
        Assert.True(Player.rb.position.y > 3f);
        Assert.Contains("player: Ball", Screen());
        Assert.Empty(Errors);
    }

    [Fact]
    public void ForwardRollsAlongTheCameraView()
    {
        StartPlaying();
        Run("hold HorizontalCam 1", "wait 0.3", "release HorizontalCam", "wait 0.5");
        var view = Vector3.ProjectOnPlane(GameManager.Instance.mainCamera.transform.forward, Vector3.up).normalized;
        Assert.True(Mathf.Abs(view.x) > 0.5f); // the view turned away from +Z
        var start = Player.rb.position;
        Run("hold VerticalMovement 1", "wait 1");
        // A dot product above 0.8 keeps the roll within about 37 degrees of the flattened camera
        // view.
        Assert.True(Vector3.Dot((Player.rb.position - start).normalized, view) > 0.8f);
    }

    [Fact]
    public void JumpsOncePerPress()
    {
        StartPlaying();
        // Five seconds of holding still gives one jump, so a held button does not repeat.
        Run("hold Jump", "wait 5"); // held through the long jump and the landing
        Assert.Equal(1, jumps);
        Assert.True(Player.pMBall.IsPhysicallyGrounded);
        // A fresh press after releasing jumps again.
        Run("release Jump", "wait 0.1", "hold Jump", "wait 0.1");
        Assert.Equal(2, jumps);
    }

    // Rolling off the edge of the hole (z 1200): a jump counts up to 0.35 s after the last contact.
    [Theory]
    [InlineData(12, 1)]
    [InlineData(36, 0)]
    public void AJumpStillCountsJustAfterLeavingTheGround(int framesLate, int jumped)
    {
        StartPlaying();
        Place(new Vector3(0f, 0.5f, 1196f), new Vector3(0f, 0f, 5f));
        Run("hold VerticalMovement 1");
        // Steps one frame at a time until the ball loses all ground contacts, capped at 200 frames
        // so a ball that never leaves the ground cannot loop forever.
        for (int i = 0; i < 200 && Player.pMBall.GroundContacts.Count > 0; i++) Run("frames 1");
        Run("frames " + framesLate, "hold Jump", "wait 0.1");
        Assert.Equal(jumped, jumps);
    }

    [Fact]
    public void HoldingJumpJumpsHigher()
    {
        StartPlaying();
        // Holds Jump for the given span, keeps the highest y over the next 180 frames, then waits
        // 3 s so the next call starts on the ground.
        float Peak(string held)
        {
            Run("hold Jump", held, "release Jump");
            float top = 0f;
            for (int i = 0; i < 180; i++) { Run("frames 1"); top = Mathf.Max(top, Player.rb.position.y); }
            Run("wait 3");
            return top;
        }
        float tapped = Peak("frames 2");
        // A one-second hold must peak above twice the two-frame tap.
        Assert.True(Peak("wait 1") > tapped * 2f);
    }

    [Fact]
    public void InkSlowsTheBall()
    {
        StartPlaying();
        // Places the ball at rest, lets it settle 0.3 s, pushes forward for 1 s and returns its
        // speed.
        float Roll(Vector3 at)
        {
            Place(at, Vector3.zero);
            Run("wait 0.3", "hold VerticalMovement 1", "wait 1", "release VerticalMovement");
            return Player.rb.velocity.magnitude;
        }
        float inInk = Roll(new Vector3(0f, 0.5f, 505f));
        // The same roll at x 25 gives the reference; the run at x 0 must keep under 70% of that
        // speed.
        Assert.True(inInk < Roll(new Vector3(25f, 0.5f, 505f)) * 0.7f);
    }

    [Fact]
    public void TheJellySquashesOnJumpAndOnHardHits()
    {
        StartPlaying();
        Run("hold Jump", "frames 2", "release Jump", "frames 2");
        Assert.True(Jelly.x < 0.9f && Jelly.z < 0.9f, "the sides squash on an upward jump");
        Run("wait 3");
        Place(new Vector3(0f, 40f, 60f), Vector3.zero);
        var falling = Jelly;
        // Keeps the scale from the last frame still above y 0.6, so falling holds the shape just
        // before touchdown; capped at 300 frames.
        for (int i = 0; i < 300 && Player.rb.position.y > 0.6f; i++) { falling = Jelly; Run("frames 1"); }
        Run("frames 2");
        Assert.True(Jelly.y < falling.y - 0.3f, "a hard landing squashes it flat");
    }
}

/*
 * Exercises the gate parkour flown as a plane and the race lane for the ball. Challenge finds the
 * ChallengeParkour object on each access; Running reads whether its air bezier is active, and
 * Highlighted whether a gate's particle object is shown. Gate puts the plane 5 units before a gate
 * at 30 units per second, so the 0.4 s wait carries it about 12 units, through the gate; Land sets
 * it down far from any gate so a countdown can run without passes.
 */
using UnityEngine;
using Xunit;

public class ChallengeTests : Play
{
    static ChallengeParkour Challenge => Find("ChallengeParkour").GetComponent<ChallengeParkour>();
    static bool Running => Challenge.airBezier.activeSelf;
    static bool Highlighted(int gate) => Challenge.triggers[gate].pSGate.activeSelf;

    /// <summary>Flies the plane through gate 0..3 (50 apart from z 2900, at y 60).</summary>
    void Gate(int gate)
    {
        // Gate 2 starts at z 2995, 5 units before its gate at 3000.
        PlaceFlying(new Vector3(0f, 60f, 2895f + 50f * gate), new Vector3(0f, 0f, 30f));
        Run("wait 0.4");
    }

    /// <summary>Puts the plane down on the ground, away from the gates.</summary>
    static void Land() => Place(new Vector3(0f, 1f, 1300f), Vector3.zero);

    [Fact]
    public void Challenges()
    {
        StartPlaying();
        // Turns the ball into the plane before any gate is flown.
        Run("press Transform", "wait 0.3");
        Assert.False(Running);
        Assert.True(Highlighted(0));
        Gate(0);
        Assert.True(Running, "the first gate starts the challenge");
        Assert.True(Highlighted(1), "the next gate is shown");
        Gate(1);
        Gate(2);
        // The reward appears after gate 2 of the four.
        Assert.True(Challenge.noteReward.activeSelf, "the reward shows before the end");
        Assert.True(Running);
        Gate(3);
        Assert.False(Running);
        Assert.True(Challenge.noteReward.activeSelf);

        // A race zone pushes the ball down its lane (-Z) and forces forward input; leaving it frees the input.
        Run("press Transform", "wait 0.3");
        // x 200 lies in the race lane; x 100 lies outside it.
        Place(new Vector3(200f, 1f, 470f), Vector3.zero);
        Run("wait 1");
        Assert.True(InputManager.Instance.forceForward);
        Assert.True(Player.rb.velocity.z < -1f, "pushed down the lane");
        Place(new Vector3(100f, 1f, 470f), Vector3.zero);
        Run("wait 1");
        Assert.False(InputManager.Instance.forceForward);
        Assert.True(Player.rb.velocity.magnitude < 0.5f, "no push outside");
        Assert.Empty(Errors);
    }

    [Fact]
    public void ATimeoutFailsTheChallengeAndResetsItsGates()
    {
        StartPlaying();
        Run("press Transform", "wait 0.3");
        Gate(0);
        Land();
        float timer = Challenge.triggers[0].timerToNext;
        // One second before the first countdown ends the challenge still runs; 1.5 s more passes
        // it by half a second.
        Run("wait " + (timer - 1f));
        Assert.True(Running);
        Run("wait 1.5");
        Assert.False(Running);
        // After a failure only the first gate is highlighted again.
        Assert.True(Highlighted(0));
        Assert.False(Highlighted(1));
        Gate(0);
        Assert.True(Running, "the first gate starts it again");
    }

    [Fact]
    public void EachGateRestartsTheCountdown()
    {
        StartPlaying();
        Run("press Transform", "wait 0.3");
        float timer = Challenge.triggers[0].timerToNext;
        Gate(0);
        Land();
        // Two waits of timer minus 2 add up to more than one countdown, which only passes if gate
        // 1 restarted it.
        Run("wait " + (timer - 2f));
        Gate(1);
        Land();
        Run("wait " + (timer - 2f));
        Assert.True(Running, "still running past the first gate's countdown");
        // 2.5 s more passes the restarted countdown by half a second.
        Run("wait 2.5");
        Assert.False(Running);
    }

    [Fact]
    public void GatesCountOnlyInOrderAndTheEndStopsTheCountdown()
    {
        StartPlaying();
        Run("press Transform", "wait 0.3");
        Gate(0);
        // Skipping gate 1 must not count gate 2.
        Gate(2);
        Assert.False(Challenge.noteReward.activeSelf, "a gate passed out of order does not count");
        Assert.True(Highlighted(1));
        Gate(1);
        Gate(2);
        Gate(3);
        Land();
        // Waits one second past the last gate's countdown to show a finished run is not undone.
        Run("wait " + (Challenge.triggers[3].timerToNext + 1f));
        Assert.True(Challenge.noteReward.activeSelf, "a finished run is not failed afterwards");
    }

    [Theory]
    [InlineData(50f, 0.75f)]
    [InlineData(70f, 0.4f)]
    public void FastBallsSteerLessInARace(float speed, float steering)
    {
        StartPlaying();
        Place(new Vector3(200f, 1f, 470f), new Vector3(0f, 0f, -speed));
        Run("wait 0.1");
        // Compared exactly: 50 units per second gives 0.75 and 70 gives 0.4.
        Assert.Equal(steering, RaceManager.Instance.playerBall.raceMovementMultiplier);
    }
}

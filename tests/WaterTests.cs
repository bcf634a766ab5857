using UnityEngine;
using Xunit;

public class WaterTests : Play
{
    static float Drowning => DrowningPost.Instance.mat.GetFloat("_LerpValue");
    static float TimeInWater => WaterPlayerBehavior.Instance.timeInWater;

    [Fact]
    public void WaterAndDrowning()
    {
        StartPlaying();
        Run("press Transform", "wait 0.3");
        Assert.Equal(PlayerState.playerTransformationState.Plane, PlayerState.Instance.currentState);
        PlaceFlying(new Vector3(0f, 1f, 750f), new Vector3(0f, 0f, 20f));
        Run("wait 1");
        Assert.Equal(PlayerState.playerTransformationState.Ball, PlayerState.Instance.currentState);

        // Floating at the surface (y 0) while the drowning effect grows with the time under water.
        float effect = Drowning;
        Run("wait 1");
        Assert.InRange(Player.rb.position.y, -3f, 2f);
        Assert.True(Drowning > effect, "the drowning effect grows");

        Assert.True(WaitFor(() => PPTransitionManager.Instance.transitionValue < 1f, 4f), "game over");
        Assert.True(TimeInWater >= 6f);
        Assert.Equal(1f, Drowning);
        Run("wait 2");
        Assert.Equal(0f, TimeInWater);
        Assert.Equal(0f, Drowning);
        Assert.True(Player.rb.position.z < 700f, "respawned out of the water");
        Assert.Empty(Errors);
    }

    [Fact]
    public void ABallCanJumpOutOfTheWaterWhichDrainsTheDrowning()
    {
        StartPlaying();
        Place(new Vector3(0f, 1f, 750f), Vector3.zero);
        Assert.True(WaitFor(() => Drowning > 0.2f, 3f));
        Assert.Equal(PlayerState.playerEnvironmentState.Water, PlayerState.Instance.currentEnvironmentState);
        float effect = Drowning;

        // Still drowning: the jump works, the transform does not. (A press held 0.1 s, as the jump is read
        // in FixedUpdate, which a single frame may not run.)
        Run("hold Jump", "wait 0.1", "release Jump", "press Transform", "wait 0.5");
        Assert.True(Player.rb.position.y > 5f, "jumped out of the water");
        Assert.Equal(PlayerState.playerTransformationState.Ball, PlayerState.Instance.currentState);
        Assert.True(Drowning < effect, "the effect drains above the water");
    }
}

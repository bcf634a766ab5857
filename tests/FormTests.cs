using UnityEngine;
using Xunit;
using F = PlayerState.playerTransformationState;

public class FormTests : Flight
{
    static F Form => PlayerState.Instance.currentState;

    [Fact]
    public void FormSwitching()
    {
        Run("click Play", "wait 3", "type Hello", "click Validate", "wait 12.2", "press Transform", "wait 0.3");
        Assert.Contains("player: Ball", Screen()); // launched; flight still locked before the unlock zone
        Run("wait 1.5", "press Transform", "wait 0.5");
        var screen = Screen();
        Assert.Contains("player: Plane", screen);
        Assert.Contains("camera: CM FreeLookPlane", screen);
        Assert.Equal(8.5f, Player.rb.mass);
        Assert.False(Player.rb.useGravity);
        Assert.True(Player.planeGO.activeSelf && !Player.ballGO.activeSelf);
        Assert.True(Find("PlaneWindEffect").GetComponent<ParticleSystem>().isEmitting);
        Run("wait 1.5", "press Transform", "wait 1");
        screen = Screen();
        Assert.Contains("player: Ball", screen);
        Assert.Contains("camera: CM FreeLookBall", screen);
        Assert.Equal(1f, Player.rb.mass);
        Assert.True(Player.rb.useGravity && Player.pJelly.enabled);
        Assert.True(Player.ballGO.activeSelf && !Player.planeGO.activeSelf); // swapped once the morph ends
        Assert.False(Find("PlaneWindEffect").GetComponent<ParticleSystem>().isEmitting);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AtRestThePlaneKeepsItsPlacedHeading()
    {
        Run("frames 2");
        Player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Player.rb.velocity = Vector3.zero;
        Player.TransformToPlane(0);
        Assert.True(Player.transform.forward.x > 0.99f);
    }

    [Fact]
    public void BackToThePlaneIsRefusedWithin1_8SecondsAndWhileDrowning()
    {
        StartPlaying();
        Run("press Transform", "wait 0.5", "press Transform", "wait 0.5", "press Transform", "wait 0.2");
        Assert.Equal(F.Ball, Form); // 1 s after the last plane form
        Run("wait 0.8", "press Transform", "wait 0.2");
        Assert.Equal(F.Plane, Form); // 2 s after
        Run("press Transform");
        Place(new Vector3(0f, 1f, 750f), Vector3.zero); // the water basin
        Run("wait 2");
        Assert.True(Player.isDrowning);
        Run("press Transform"); // (in water a plane turns back into a ball at the next step)
        Assert.Equal(F.Ball, Form);
    }

    [Fact]
    public void ALevelNamedTenUsesTheBoat()
    {
        StartPlaying();
        GameManager.Instance.currentLevelName = "10_Sea"; // as GameManager reads it from the active scene
        Run("press Transform", "wait 2", "press Transform", "wait 0.5");
        Assert.Equal(F.Boat, Form);
        Assert.True(Player.pMBoat.enabled && Player.boatGO.activeSelf && !Player.planeGO.activeSelf);
        Assert.Equal(1000f, Player.rb.mass);
        Assert.Equal(7f, Player.rb.angularDrag);
        Run("press Transform", "wait 0.2");
        Assert.Equal(F.Plane, Form); // the boat turns back into the plane, never into the ball
    }
}

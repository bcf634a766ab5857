/*
 * Checks how InputManager follows the active controller and filters input. Switching between
 * joystick and keyboard swaps the transform hint, the mouse hint, the pad icon and the free-look
 * camera's horizontal speed. Small axis values fall inside a dead zone. Frozen input zeroes
 * movement, while the camera still reads its axis and the race lane still forces forward.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputTests : Play
{
    static InputManager Inputs => InputManager.Instance;

    [Fact]
    public void Input()
    {
        StartPlaying();
        var freeLook = CameraManager.Instance.VcamBall;
        Run("press Start", "controller joystick");
        Assert.Contains("text: Press <sprite name=LeftButtonPress> to Transform", Screen());
        Assert.Null(Find("HintMouse"));
        Assert.False(Inputs.isMouse);
        Assert.True(Find("PadIcon").GetComponent<Image>().enabled);
        Assert.Equal(CameraManager.Instance.padSpeed.x, freeLook.m_XAxis.m_MaxSpeed);
        Run("controller keyboard");
        Assert.DoesNotContain("LeftButtonPress", Screen());
        Assert.NotNull(Find("HintMouse"));
        Assert.True(Inputs.isMouse);
        Assert.False(Find("PadIcon").GetComponent<Image>().enabled);
        Assert.Equal(CameraManager.Instance.mouseSpeed.x, freeLook.m_XAxis.m_MaxSpeed);
    }

    [Theory]
    [InlineData("VerticalMovement", "0.15", false)]
    [InlineData("HorizontalMovement", "-0.3", true)]
    [InlineData("Diving", "0.15", false)]
    [InlineData("Diving", "0.3", true)]
    [InlineData("Gliding", "0.3", true)]
    public void ActionsHaveADeadZone(string action, string value, bool on)
    {
        Run("hold " + action + " " + value, "frames 1");
        // Diving and Gliding use their own getters; every other action goes through the combined
        // movement check. The data has Diving ignoring 0.15 but taking 0.3, and a horizontal -0.3
        // counting as movement.
        Assert.Equal(on, action == "Diving" ? Inputs.GetDiving() : action == "Gliding" ? Inputs.GetGliding() : Inputs.GetAnyPlayerMovement());
    }

    [Fact]
    public void FrozenInputStopsMovementButNotTheCameraOrARace()
    {
        StartPlaying();
        Inputs.FreezePlayerInput();
        Run("hold VerticalMovement 1", "hold HorizontalCam 1", "wait 0.5");
        Assert.Equal(0f, Inputs.GetVerticalMovement());
        Assert.True(Player.rb.velocity.magnitude < 0.5f, "the ball stays");
        Assert.Equal(1f, CameraManager.Instance.VcamBall.m_XAxis.m_InputAxisValue);
        Place(new Vector3(200f, 0.5f, 450f), Vector3.zero); // the race lane forces forward
        Run("frames 3");
        Assert.Equal(1f, Inputs.GetVerticalMovement());
        // The player leaves the lane before unfreezing, so the rolling checked afterwards comes
        // from the held input and not from the lane's forcing.
        Place(new Vector3(0f, 0.5f, 60f), Vector3.zero);
        Inputs.DeFreezePlayerInput();
        Run("wait 0.5");
        Assert.True(Player.rb.velocity.magnitude > 1f, "it rolls again");
    }
}

/*
 * Checks the timing and placement of the tooltip on the options' quality label. The tip must not
 * show 0.1 s after hovering but must show by 0.4 s, and it goes once the pointer leaves. A small
 * pointer move hides it at once and fades it back in after a new rest. Its position is checked
 * against the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The options' quality label shows its tooltip when the pointer rests on it.</summary>
public class TooltipTests : Play
{
    const string Tip = "text: Lower quality runs faster";

    [Fact]
    public void Tooltips()
    {
        // After 0.1 s of hover the tip must still be hidden; it shows by the 0.4 s mark.
        Run("wait 1", "click Options", "hover QualityLabel", "wait 0.1");
        Assert.DoesNotContain(Tip, Screen());
        Run("wait 0.3");
        Assert.Contains(Tip, Screen());

        Run("hover none", "wait 0.3");
        Assert.DoesNotContain(Tip, Screen());
        Assert.Empty(Errors);
    }

    [Fact]
    public void MovingHidesTheTipUntilThePointerRestsAgain()
    {
        Run("wait 1", "click Options", "hover QualityLabel", "wait 0.4");
        var tooltip = UISimpleTooltip.Instance;
        // The pointer moves a little within the label (the host's hover puts it on the label's centre).
        Input.mousePosition += new Vector3(5, 0, 0);
        // Sends the move to the event system by hand, since changing Input.mousePosition alone
        // would not raise a pointer event.
        EventSystem.current.HostPointerMove(Find("QualityLabel"), Input.mousePosition);
        Run("frames 1");
        Assert.False(tooltip.IsShown, "a move hides it at once");
        Run("frames 3");
        // Three frames later the alpha must sit between 0.01 and 0.99, so the tip fades back in
        // rather than appearing at once.
        Assert.InRange(tooltip.GetComponent<CanvasGroup>().alpha, 0.01f, 0.99f);
        Run("wait 0.4");
        Assert.True(tooltip.IsShown, "resting again shows it again");
        Assert.Contains(Tip, Screen());
    }

    [Fact]
    public void TheTipSitsOnThePointer()
    {
        Run("wait 1", "click Options", "hover QualityLabel", "wait 0.4");
        var rect = (RectTransform)UISimpleTooltip.Instance.transform;
        // The expected position is the pointer minus half the tip's size, so a 200×50 tip with the
        // pointer at (400, 300) is expected at (300, 275), within one unit.
        Vector3 expected = Input.mousePosition - new Vector3(rect.rect.width / 2, rect.rect.height / 2);
        Assert.True(Vector3.Distance(expected, rect.position) < 1f, "centred on the pointer");
    }
}

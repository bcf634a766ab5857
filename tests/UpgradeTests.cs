/*
 * Opens the upgrade screen from the pause menu and checks how each button changes the plane
 * multipliers, the boost count, the chosen plane and the paper material. Multipliers returns
 * speed, distance and weight in that order, so the theory's index picks which one may grow, with
 * -1 for the boost. Choosing a plane resets the base values to its PlaneValues entry and keeps the
 * upgrades on top. Cancel, Start and Back all lead back to the pause menu.
 */
using UnityEngine;
using Xunit;

/// <summary>The upgrade screen, opened from the pause menu, with the plane selection and the paper types.</summary>
public class UpgradeTests : Play
{
    static UpgradeManager Upgrades => UpgradeManager.Instance;

    /// <summary>
    /// The order (speed, distance, weight) matches the indices 0, 1 and 2 used by the theory.
    /// </summary>
    static float[] Multipliers() =>
        new[] { Upgrades.planeSpeedUpgradeMult, Upgrades.planeDistanceUpgradeMult, Upgrades.planeWeightUpgradeMult };

    void OpenUpgrades()
    {
        StartPlaying();
        // One frame lets the screen open before it is read.
        Run("press Start", "click Upgrades", "frames 1");
    }

    [Fact]
    public void UpgradesPlanesAndSkins()
    {
        OpenUpgrades();
        string shown = Screen();
        Assert.Contains("text: Upgrades", shown);
        Assert.Contains("button: SpeedUpgrade", shown);
        Assert.Contains("state: Upgrade", shown);
        Run("click SpeedUpgrade");
        // The upgrade adds to the base speed of the plane chosen from the start.
        Assert.Equal(UpgradeMenuScene.PlaneValues[0].x + 0.25f, Upgrades.planeSpeedUpgradeMult, 4);

        // Cancel goes back to the pause menu, a second Cancel back to play.
        Run("press Cancel", "frames 1");
        string back = Screen();
        Assert.DoesNotContain("button: SpeedUpgrade", back);
        Assert.Contains("button: Reset", back);
        Assert.Contains("state: Menuing", back);
        // Back on the pause menu, time stays stopped until the second Cancel.
        Assert.Contains("timeScale: 0", back);
        Run("press Cancel", "frames 1");
        string closed = Screen();
        Assert.DoesNotContain("button: Reset", closed);
        Assert.Contains("state: Playing", closed);
        Assert.Contains("timeScale: 1", closed);
        Assert.Contains("cursor: Locked", closed);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("SpeedUpgrade", 0)]
    [InlineData("DistanceUpgrade", 1)]
    [InlineData("WeightUpgrade", 2)]
    [InlineData("BoostUpgrade", -1)]
    public void EachUpgradeRaisesOnlyItsOwnValue(string button, int raised)
    {
        OpenUpgrades();
        float[] before = Multipliers();
        // Stored before the click, so the boost upgrade must add exactly one unlocked boost and
        // one entry in lerpBoosts.
        int boosts = BoostReloadManager.Instance.unlockedBoost, slots = BoostReloadManager.Instance.lerpBoosts.Count;

        Run("click " + button);
        float[] after = Multipliers();
        for (int i = 0; i < 3; i++)
            Assert.True(i == raised ? after[i] > before[i] : after[i] == before[i], "multiplier " + i);
        // Only the boost (raised -1) adds one; any other button must leave both boost counts as
        // they were.
        int added = raised < 0 ? 1 : 0;
        Assert.Equal(boosts + added, BoostReloadManager.Instance.unlockedBoost);
        Assert.Equal(slots + added, BoostReloadManager.Instance.lerpBoosts.Count);
    }

    [Fact]
    public void ThePlaneSetsTheBaseAndTheSelectionWraps()
    {
        OpenUpgrades();
        var planes = UpgradeMenuScene.PlaneValues;
        var templates = PlaneVisualTemplates.Instance.planeTemplates;

        Run("click NextPlane");
        // Choosing plane 1 sets all three multipliers to its PlaneValues entry.
        Assert.Equal(new[] { planes[1].x, planes[1].y, planes[1].z }, Multipliers());
        Assert.True(templates[1].activeSelf && !templates[0].activeSelf, "the player wears the chosen plane");
        Assert.True(Find("Preview" + UpgradeMenuScene.PlaneNames[1]).activeSelf);

        // Two clicks add 0.5 in steps of 0.25. The test expects the speed then to read exactly 1,
        // and the same 0.5 to carry over onto plane 2's base.
        Run("click SpeedUpgrade", "click SpeedUpgrade");
        Assert.Equal(1f, Upgrades.planeSpeedUpgradeMult);
        Run("click NextPlane");
        Assert.Equal(planes[2].x + 0.5f, Upgrades.planeSpeedUpgradeMult, 4);

        // Three NextPlane clicks from plane 0 come back to template 0, so the test relies on there
        // being three templates.
        Run("click NextPlane");
        Assert.True(templates[0].activeSelf, "after the last plane comes the first");
        Run("click PreviousPlane");
        Assert.True(templates[templates.Count - 1].activeSelf, "before the first plane comes the last");
        // No distance upgrade was bought, so the last plane's distance reads its plain base value.
        Assert.Equal(planes[templates.Count - 1].y, Upgrades.planeDistanceUpgradeMult);
    }

    [Fact]
    public void APaperTypeDressesThePreviewAndEveryPlane()
    {
        OpenUpgrades();
        var kraft = PlaneVisualTemplates.Instance.paperTypes[1];
        Run("click Paper1");
        Assert.Same(kraft, Find("PaperPreview").GetComponent<MeshRenderer>().sharedMaterial);
        var templates = PlaneVisualTemplates.Instance.planeTemplates;
        // The true argument lets inactive renderers be found, since template 0 is hidden while
        // plane 1 is worn.
        Assert.Same(kraft, templates[0].GetComponentInChildren<Renderer>(true).sharedMaterial);
        Run("click NextPlane");
        Assert.Same(kraft, templates[1].GetComponentInChildren<Renderer>(true).sharedMaterial);
    }

    [Theory]
    [InlineData("press Start")]
    [InlineData("click Back")]
    public void StartAndReturnCloseTheScreenToo(string close)
    {
        OpenUpgrades();
        // Runs for Start and Back; each must close the screen and leave the game on the pause
        // menu.
        Run(close, "frames 1");
        Assert.Null(Find("UpgradeScreen"));
        Assert.Contains("state: Menuing", Screen());
        Assert.Contains("button: Reset", Screen()); // back on the pause menu
    }
}

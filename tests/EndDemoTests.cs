/*
 * Plays the end of the demo by placing the ball at z 3602 moving forward, then reads the screen
 * dump for the end camera, the credits and what input does next. ReachTheEnd is the setup both
 * tests share. The second test redirects Console output to read what the store button prints, then
 * puts it back.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The end of the demo (z 3600..3610): the end camera, the credits, then keep playing or quit.</summary>
public class EndDemoTests : Play
{
    void ReachTheEnd()
    {
        StartPlaying();
        Place(new Vector3(0, 2, 3602), new Vector3(0, 0, 5));
        Run("frames 2");
    }

    [Fact]
    public void EndOfTheDemo()
    {
        ReachTheEnd();
        Assert.Contains("camera: VcamEnd (blending)", Screen());
        Assert.Contains("state: CantPause", Screen());
        // At 3 s the credits have not appeared; by 4.5 s they have.
        Run("wait 3");
        Assert.DoesNotContain("Thanks for playing", Screen());

        Run("wait 1.5");
        string credits = Screen();
        Assert.Contains("text: Thanks for playing the demo!", credits);
        Assert.Contains("button: StoreButton", credits);
        Assert.Contains("cursor: None, visible", credits);

        // After the credits, Jump continues the game as the plane near the EndDemoContinue spot.
        Run("wait 1.5", "press Jump", "wait 0.5");
        string playing = Screen();
        Assert.DoesNotContain("Thanks for playing", playing);
        Assert.Contains("state: Playing", playing);
        Assert.Contains("player: Plane", playing);
        Assert.True(Vector3.Distance(Find("EndDemoContinue").transform.position, Player.rb.position) < 30f, "keeps playing from the given spot");
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheCreditsWaitForInputOfferTheStoreAndResetQuits()
    {
        ReachTheEnd();
        // Start does not pause here: the state stays CantPause and timeScale stays 1.
        Run("press Start", "wait 4.5");
        Assert.Contains("state: CantPause", Screen());
        Assert.Contains("timeScale: 1", Screen());

        Run("press Jump", "wait 0.2");
        Assert.Contains("Thanks for playing", Screen());

        var console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        // The finally restores the console even if the click throws, so later tests still print to
        // the real output.
        try { Run("click StoreButton"); }
        finally { Console.SetOut(console); }
        Assert.StartsWith("OpenURL: https://store.", printed.ToString());

        // Reset on the credits sets Engine.Quit.
        Run("wait 1.5", "press Reset", "wait 0.5");
        Assert.True(Engine.Quit, "Reset quits the game");
    }
}

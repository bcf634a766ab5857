/*
 * Checks the two time controllers: GamePause, which tweens the time scale to and from zero, and
 * SlowmoManager, which slows it to a given value and resumes. Along with timeScale, the tests read
 * the fixed and maximum delta times and the shader globals for water time and unscaled time. Each
 * check waits part way through a ramp and expects an intermediate value, then waits past its end
 * and expects the exact one. The later tests check that a new ramp or an instant change stops the
 * one that is running.
 */
using UnityEngine;
using Xunit;

public class TimeTests : Play
{
    /// <summary>
    /// The fixed step at normal speed; every resume must restore it to four decimals.
    /// </summary>
    const float NormalStep = 0.0167f;

    static float Global(string name) => Shader.GetGlobalFloat(name);

    [Fact]
    public void TimePausesAndResumesOnUnscaledTime()
    {
        Run("wait 1");
        GamePause.Instance.PauseTheGame(1f);
        Run("wait 0.5");
        Assert.InRange(Time.timeScale, 0.3f, 0.7f);
        // The fixed step shrinks with the time scale during the pause ramp.
        Assert.True(Time.fixedDeltaTime < NormalStep);

        // The tween runs on unscaled time, so it still ends although time has stopped.
        Run("wait 0.6");
        Assert.Equal(0f, Time.timeScale);
        // Taken once time stands at zero: the water time must stay frozen while the unscaled time
        // moves on about one second.
        float water = Global("_TimeWater"), unscaled = Global("_UnscaledTime");
        Run("wait 1");
        Assert.Equal(water, Global("_TimeWater"));
        Assert.InRange(Global("_UnscaledTime") - unscaled, 0.9f, 1.1f);

        // The resume starts from the given scale and ramps to normal speed.
        GamePause.Instance.ResumeTheGame(0.5f, 0.01f);
        Run("frames 1");
        // A resume from 0.01 over 0.5 s reads between 0.01 and 0.1 after one frame, between 0.3
        // and 0.7 halfway, and exactly 1 after 0.55 s.
        Assert.InRange(Time.timeScale, 0.01f, 0.1f);
        Run("wait 0.25");
        Assert.InRange(Time.timeScale, 0.3f, 0.7f);
        Run("wait 0.3");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(NormalStep, Time.fixedDeltaTime, 4);
        Run("wait 0.5");
        Assert.True(Global("_TimeWater") > water, "water time runs again");
        Assert.Empty(Errors);
    }

    [Fact]
    public void SlowmoSlowsAndResumesFromWhereItIs()
    {
        SlowmoManager.Instance.SlowTheGame(1f, 0.2f);
        Run("wait 1.1");
        Assert.Equal(0.2f, Time.timeScale, 3);
        // At the 0.2 slow value the test expects a fixed step of 0.001 and a maximum delta time of
        // 0.025.
        Assert.Equal(0.001f, Time.fixedDeltaTime, 4);
        Assert.Equal(0.025f, Time.maximumDeltaTime, 4);

        SlowmoManager.Instance.ResumeTheGame(0.5f);
        Run("wait 0.25");
        Assert.InRange(Time.timeScale, 0.3f, 0.9f);
        Run("wait 0.35");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(NormalStep, Time.fixedDeltaTime, 4);
        // The resume puts back this maximum delta time alongside the normal fixed step.
        Assert.Equal(0.3333333f, Time.maximumDeltaTime, 4);
    }

    [Fact]
    public void PauseFromACustomScaleEasesInFromIt()
    {
        GamePause.Instance.PauseTheGameFromCustom(1f, 0f, 0.5f);
        Run("wait 0.5");
        // Easing in: still above the straight line's midpoint (0.25) halfway through.
        Assert.InRange(Time.timeScale, 0.3f, 0.5f);
        Run("wait 0.6");
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void AResumeStopsARunningSlowdown()
    {
        // If the resume did not stop this 2-second slowdown, time would keep falling to 0 after
        // the 0.5 s wait; the test expects it at 1 instead.
        SlowmoManager.Instance.SlowTheGame(2f, 0f);
        Run("wait 0.5");
        SlowmoManager.Instance.ResumeTheGame();
        Run("wait 2");
        Assert.Equal(1f, Time.timeScale);

        GamePause.Instance.PauseTheGame(2f);
        Run("wait 0.5");
        GamePause.Instance.ResumeTheGame();
        Run("wait 2");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(NormalStep, Time.fixedDeltaTime, 4);
    }

    [Fact]
    public void AnInstantChangeStopsARunningRamp()
    {
        SlowmoManager.Instance.SlowTheGame(1f, 0.2f);
        Run("wait 1.1");
        SlowmoManager.Instance.ResumeTheGame();
        // A resume with no duration restores the maximum delta time at once, without waiting a
        // frame.
        Assert.Equal(0.3333333f, Time.maximumDeltaTime, 4);

        SlowmoManager.Instance.SlowTheGame(0.5f, 0.2f);
        Run("wait 0.6");
        SlowmoManager.Instance.ResumeTheGame(1f);
        Run("wait 0.3");
        // An instant slowdown part way through a one-second resume must end that resume; time is
        // expected at 0 a full second later, after the resume would have ended.
        SlowmoManager.Instance.SlowTheGame();
        Run("wait 1");
        Assert.Equal(0f, Time.timeScale);

        GamePause.Instance.ResumeTheGame(1f);
        Run("wait 0.3");
        GamePause.Instance.PauseTheGame();
        Run("wait 1");
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void ImmediateChangesApplyAtOnce()
    {
        GamePause.Instance.PauseTheGame();
        Assert.Equal(0f, Time.timeScale);
        GamePause.Instance.ResumeTheGame();
        Assert.Equal(1f, Time.timeScale);

        // A zero duration freezes time whatever slow value is asked.
        SlowmoManager.Instance.SlowTheGame(0f, 0.5f);
        Assert.Equal(0f, Time.timeScale);

        SlowmoManager.Instance.DirectSlowTheGame(0.5f);
        Assert.Equal(0.5f, Time.timeScale, 3);
        Assert.InRange(Time.fixedDeltaTime, 0.001f, NormalStep);
        // A factor of 3 is clamped, so it gives the 0.2 target and the same 0.001 fixed step as a
        // completed SlowTheGame to 0.2.
        SlowmoManager.Instance.DirectSlowTheGame(3f, 0.2f); // the lerp is clamped
        Assert.Equal(0.2f, Time.timeScale, 3);
        Assert.Equal(0.001f, Time.fixedDeltaTime, 4);
    }
}

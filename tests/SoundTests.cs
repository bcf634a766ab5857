/*
 * Drives the player through rolling, jumping, transforming and fast flight, and checks what the
 * SoundManager's audio sources then play and how loud. The wind test compares the two wind volumes
 * with linear formulas of the measured speed. The music tests call SetMusic directly with a
 * generated silent clip and follow the volumes of the low, high and fading-out sources over time.
 */
using UnityEngine;
using Xunit;

/// <summary>Music layers, the player's sounds and the wind by speed (the pause menu's effect: PauseMenuTests).</summary>
public class SoundTests : Play
{
    static SoundManager Sm => SoundManager.Instance;

    [Fact]
    public void Sound()
    {
        StartPlaying();
        Run("hold VerticalMovement 1", "wait 1", "release VerticalMovement");
        // Holding VerticalMovement for a second rolls the ball, so its rolling loop must play
        // above 0.1 volume.
        Assert.True(Sm.ballRoll.isPlaying && Sm.ballRoll.volume > 0.1f, "a rolling ball is heard");
        Run("press Jump", "wait 0.1");
        // The last one-shot must be one of the ballJump clips; which one is played is not checked.
        Assert.Contains(Sm.playerAss.lastOneShot, Sm.playerSC.ballJump);
        Run("press Transform", "frames 1");
        Assert.Contains(Sm.playerAss.lastOneShot, Sm.playerSC.transformationToPlane);

        // Placed at y 200 with 70 along z, the plane is fast enough for both winds. By the
        // formulas below, v 70 gives low 0.35 and high 0.9.
        Place(new Vector3(0, 200, 1000), new Vector3(0, 0, 70));
        Run("frames 3");
        Assert.True(Sm.lowWind.volume > 0f && Sm.highWind.volume > 0f, "fast flight is windy");
        Assert.Empty(Errors);
    }

    [Fact]
    public void WindFollowsSpeed()
    {
        StartPlaying();
        foreach (float speed in new[] { 0f, 30f, 90f })
        {
            Place(new Vector3(0, 300, 1000), new Vector3(0, 0, speed));
            Run("frames 3");
            float v = Player.rb.velocity.magnitude;
            // Compared to one decimal place against the measured speed, since the ball may not
            // keep exactly the speed it was given. Mathf.Lerp clamps t, so at 90 low is 0.45 and
            // high 1.5, at 30 low is 0.15 and high 0 (t is -0.2), and at 0 both are 0.
            Assert.Equal(Mathf.Lerp(0f, 0.5f, v / 100f), Sm.lowWind.volume, 1);
            Assert.Equal(Mathf.Lerp(0f, 1.5f, (v - 40f) / 50f), Sm.highWind.volume, 1);
        }
    }

    [Fact]
    public void ANewTrackCrossFadesFromTheOldOne()
    {
        Run("wait 2");
        var intro = Sm.musicAssLow.clip;
        float introVolume = Sm.musicAssLow.volume, introTime = Sm.musicAssLow.time;
        // 44100 × 60 samples at 44100 Hz on one channel make a 60-second clip, long enough not to
        // end during the test.
        var track = AudioClip.Create("NewTrack", 44100 * 60, 1, 44100, false);
        Sm.SetMusic(track, track, 0.5f, 0.5f, 1f, true);
        // The running intro moves to the B source and keeps its playback time, so it can fade out
        // while the new clip fades in on the main source.
        Assert.Same(intro, Sm.musicAssLowB.clip);
        Assert.Same(track, Sm.musicAssLow.clip);
        Assert.Equal(introTime, Sm.musicAssLowB.time, 1);

        Run("wait 0.4");
        // After 0.4 s both sources must be somewhere between silent and their full volume, which
        // shows the fade is gradual and not a cut.
        Assert.InRange(Sm.musicAssLowB.volume, 0.01f, introVolume - 0.01f);
        Assert.InRange(Sm.musicAssLow.volume, 0.01f, 0.49f);
        Run("wait 1");
        Assert.Equal(0f, Sm.musicAssLowB.volume);
        Assert.Equal(0.5f, Sm.musicAssHigh.volume);
        Assert.True(Sm.musicAssLow.isPlaying && Sm.musicAssLow.loop);
    }

    [Fact]
    public void LayersBlendByFormAndSpeed()
    {
        StartPlaying();
        var track = AudioClip.Create("Layers", 44100 * 60, 1, 44100, false);
        // The low and high layers are given different volumes (0.3 and 0.6), so the layer that won
        // can be told from the loudness of each.
        Sm.SetMusic(track, track, 0.3f, 0.6f, 0f, true);
        Run("wait 4");
        Assert.True(Sm.musicAssLow.volume > 0.2f && Sm.musicAssHigh.volume < 0.1f, "a ball hears the low layer");

        Run("press Transform");
        // The placement is repeated every second to keep the plane at speed 60 while the layers
        // blend.
        for (int i = 0; i < 4; i++)
        {
            Place(new Vector3(0, 200, 1000), new Vector3(0, 0, 60));
            Run("wait 1");
        }
        Assert.True(Sm.musicAssHigh.volume > 0.5f && Sm.musicAssLow.volume < 0.1f, "fast flight hears the high layer");
    }
}

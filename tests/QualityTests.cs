/*
 * Tests how the three quality levels, picked from the options menu, set up each world's camera,
 * post-processing profile, sun shadows and FSR upscaling, and how zone changes survive a level
 * change. The Cam helper reads components off the main camera on every call, so each check sees
 * the state after the latest menu step. Quality 2 strips the most effects and Quality 0 restores
 * the full set. The tests also check that the level is saved and that the shadow distance stays
 * under the control of the scene and its zones.
 */
using FidelityFX;
using FidelityFX.FSR3;
using Kino;
using PI.NGSS;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityPostEffecs;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class QualityTests : Play
{
    /// <summary>
    /// Looks the component up again on every call rather than caching it, so checks made after the
    /// camera restarts still read the live component.
    /// </summary>
    static T Cam<T>() where T : Component => GameManager.Instance.mainCamera.GetComponent<T>();
    static PostProcessProfile Profile => Cam<PostProcessVolume>().profile;
    static QualityManager Q => QualityManager.Instance;

    [Fact]
    public void QualityPresetsOfTheFirstWorldAreAppliedAndSaved()
    {
        // Taken before any change, so the last check of the Quality 2 block can show that the
        // level's own shadow distance was not applied.
        float shadows = QualitySettings.shadowDistance;
        var sunShadows = SceneData.Instance.light.GetComponent<NGSS_Directional>();
        // Quality 2 keeps the low profile, turns fog, contrast stretch and the sun's soft shadows
        // off, picks Ultraperformance, and is saved as 2.
        Run("wait 1", "click Options", "select Quality 2");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(2, SaveManager.Instance.LoadInt("Quality"));
        Assert.Same(Q.world01PpLow, Profile);
        Assert.False(Cam<Fog>().enabled);
        Assert.False(Cam<ContrastStretch>().enabled);
        Assert.False(sunShadows.enabled);
        Assert.Equal(Fsr3Upscaler.QualityMode.Ultraperformance, Cam<Fsr3UpscalerImageEffect>().qualityMode);
        Assert.Equal(shadows, QualitySettings.shadowDistance); // the level's own distance does not replace the scene's

        // Quality 1 keeps world 1's low profile but turns fog and sun shadows back on; only
        // Quality 0 swaps in the full profile and tilt-shift.
        Run("select Quality 1");
        Assert.Same(Q.world01PpLow, Profile);
        Assert.True(Cam<Fog>().enabled);
        Assert.False(Cam<TiltShift>().enabled);
        Assert.True(sunShadows.enabled);
        Assert.Equal(Fsr3Upscaler.QualityMode.Performance, Cam<Fsr3UpscalerImageEffect>().qualityMode);

        Run("select Quality 0");
        Assert.Equal(0, SaveManager.Instance.LoadInt("Quality"));
        Assert.Same(Q.world01Pp, Profile);
        Assert.True(Cam<TiltShift>().enabled);
        Assert.Equal(Fsr3Upscaler.QualityMode.Quality, Cam<Fsr3UpscalerImageEffect>().qualityMode);
        Assert.True(Cam<Camera>().enabled && Cam<PostProcessVolume>().enabled, "the camera restarts after a frame");
        Assert.Empty(Errors);
    }

    [Fact]
    public void QualityPresetsOfTheSecondWorld()
    {
        StartPlaying();
        // Entering World02's preload zone at z 3703 and then its white screen at z 3803, with
        // waits in between, ends with World02 loaded and its profile on the camera.
        Place(new Vector3(0f, 1f, 3703f), Vector3.zero);
        Run("wait 1");
        Place(new Vector3(0f, 1f, 3803f), Vector3.zero);
        Run("wait 2");
        Assert.Same(Q.world02Pp, Profile);

        // The two frames give the camera restart time to finish before its components are read.
        Run("press Start", "click Options", "select Quality 0", "frames 2");
        Assert.True(Cam<PostEffects>().enabled);
        Assert.True(Cam<ContrastEnhance>().enabled);
        Assert.True(Cam<PencilContour>().enabled);
        Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, Cam<PostProcessLayer>().antialiasingMode);
        Assert.False(Cam<Fsr3UpscalerImageEffect>().enabled, "FSR stays off after the camera restart");
        // Read at Quality 0 as the reference, so Quality 1 must lower the bleeding strictly and
        // not just set it again.
        float bleeding = Cam<PostEffects>().WCRParameters.Bleeding;

        Run("select Quality 1", "frames 2");
        Assert.Same(Q.world02Pp, Profile);
        Assert.False(Cam<ContrastEnhance>().enabled);
        Assert.True(Cam<PostEffects>().WCRParameters.Bleeding < bleeding);
        Assert.True(Cam<Fsr3UpscalerImageEffect>().enabled);

        // Quality 2 is the only level of World02 that swaps in the low profile and drops
        // antialiasing to None.
        Run("select Quality 2", "frames 2");
        Assert.Same(Q.world02PpLow, Profile);
        Assert.False(Cam<PostEffects>().enabled);
        Assert.False(Cam<SunShafts>().enabled);
        Assert.False(Cam<PencilContour>().enabled);
        Assert.False(Cam<HexBokeh>().enabled);
        Assert.Equal(PostProcessLayer.Antialiasing.None, Cam<PostProcessLayer>().antialiasingMode);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ZonesSetTheShadowDistanceAndTheSunWhichAQualityChangeKeeps()
    {
        StartPlaying();
        var shadowZone = Find("ShadowDistanceZone").GetComponent<TriggerShadowDistance>();
        var sunZone = Find("SunRotZone").GetComponent<TriggerSunRot>();
        // The distance starts different from the zone's, so the later equality can only come from
        // entering the zone.
        Assert.NotEqual(shadowZone.shadowDistance, QualitySettings.shadowDistance);
        // Placed at z 1347 and then z 1367, moving at 20 along z, so the ball passes through both
        // zones.
        Place(new Vector3(0f, 1f, 1347f), new Vector3(0f, 0f, 20f));
        Run("wait 0.5");
        Place(new Vector3(0f, 1f, 1367f), new Vector3(0f, 0f, 20f));
        Run("wait 0.5");
        Assert.Equal(shadowZone.shadowDistance, QualitySettings.shadowDistance);
        // The sun counts as turned when its rotation is within 0.1 degree of the zone's Euler
        // angles.
        Assert.True(Quaternion.Angle(Quaternion.Euler(sunZone.sunRot), sunZone.dirLight.transform.rotation) < 0.1f);

        // Changing the level after the zone must leave the distance the zone set.
        Run("press Start", "click Options", "select Quality 2");
        Assert.Equal(shadowZone.shadowDistance, QualitySettings.shadowDistance);
    }
}

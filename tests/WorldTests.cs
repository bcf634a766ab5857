/*
 * Drives the course end at z 3700 to 3800 and checks how World02 is preloaded hidden, held behind
 * the white screen and then switched in. The switch moves World02's start onto the old course's
 * end, makes its SceneData current and hands over the light, fog, post-processing, ball material
 * and wind. The other tests check that pause is blocked while preloading, that a second pass does
 * not load World02 twice, that the player is held at the white screen until World02 is loaded,
 * that portal groups follow zones, and what happens at start.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

/// <summary>Scenes and worlds. The course ends with World02's preload zone (z 3700) and the white screen (z 3800).</summary>
public class WorldTests : Play
{
    /// <summary>
    /// Three units past each zone's entrance, so a placement lands inside the zone.
    /// </summary>
    static readonly Vector3 PreloadZone = new Vector3(0, 2, 3703), WhiteScreenZone = new Vector3(0, 2, 3803);

    /// <summary>
    /// Looks for World02's SceneData by object name and returns null while World02 is not loaded.
    /// </summary>
    static SceneData World02Data()
    {
        foreach (var data in Object.FindObjectsOfType<SceneData>())
            if (data.name == "World02SceneData") return data;
        return null;
    }

    [Fact]
    public void ScenesAndWorlds()
    {
        StartPlaying();
        var first = SceneData.Instance;
        Vector3 oldEnd = first.sceneEnd.position;
        // A second in the preload zone at 10 along z is enough for World02 to load.
        Place(PreloadZone, new Vector3(0, 0, 10));
        Run("wait 1");
        var world02 = World02Data();
        Assert.NotNull(world02);

        Place(WhiteScreenZone, new Vector3(0, 0, 10));
        Run("wait 0.3");
        // The white screen is fully opaque and the player is kept at the hold point while the
        // switch is made.
        Assert.Equal(1f, ScreenColor.Instance.cGScreen.alpha);
        var hold = Find("WhiteScreenHold").transform.position;
        Assert.True(Vector3.Distance(hold, Player.rb.position) < 1f, "held at the white screen's spot");
        Run("wait 1.5");

        Assert.Same(world02, SceneData.Instance);
        Assert.Equal("World02", GameManager.Instance.currentLevelName);
        // The new world is moved so its start matches, within 0.01, the end of the course it
        // follows.
        Assert.True(Vector3.Distance(oldEnd, world02.sceneStart.position) < 0.01f, "World02 starts where MainMenu's course ended");
        Assert.True(world02.sSE.holders[0].activeSelf, "the new world's content is on");
        Assert.Null(Find("SceneRoot"));
        Assert.Same(world02.sceneProfile, GameManager.Instance.camVolume.profile);
        Assert.Equal(0f, ScreenColor.Instance.cGScreen.alpha);
        Assert.Contains("state: Playing", Screen());
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheSwitchBlendsTheNewWorldsLightAndEffectsIn()
    {
        StartPlaying();
        var first = SceneData.Instance;
        Place(new Vector3(0, 60, 2650), Vector3.zero);
        Run("wait 1");
        var wind = GlobalWindManager.Instance.psWind.GetComponent<ParticleSystem>();
        Assert.True(wind.gameObject.activeSelf, "the biome's wind shows its particles");
        // Before the switch the wind particles simulate in the first world's root space.
        Assert.Same(first.sceneRoot.transform, wind.main.customSimulationSpace);
        Place(PreloadZone, new Vector3(0, 0, 10));
        Run("wait 1");
        var world02 = World02Data();
        float oldIntensity = first.light.intensity, newIntensity = world02.light.intensity;
        Place(WhiteScreenZone, new Vector3(0, 0, 10));
        // Steps one frame at a time, at most 60, until World02 is current, so the checks below
        // land 8 frames into the blend.
        for (int i = 0; i < 60 && SceneData.Instance != world02; i++) Run("frames 1");
        Run("frames 8");
        Assert.False(first.light.gameObject.activeSelf, "the old sun is off");
        // The new sun's intensity must be strictly between the old and new values with a 0.01
        // margin: for 1.2 and 0.8 that is 0.81 to 1.19. The test therefore requires the two values
        // to differ by more than 0.02.
        Assert.InRange(world02.light.intensity, Mathf.Min(oldIntensity, newIntensity) + 0.01f, Mathf.Max(oldIntensity, newIntensity) - 0.01f);
        // During the blend the camera holds two volumes, the old and the new.
        Assert.Equal(2, Camera.main.GetComponents<PostProcessVolume>().Length);

        Run("wait 1");
        Assert.Equal(newIntensity, world02.light.intensity, 3);
        Assert.Equal(world02.fogStart, RenderSettings.fogStartDistance);
        Assert.Equal(world02.fogColor, RenderSettings.fogColor);
        // Once blended the camera keeps exactly one volume and one paint effect, both at full
        // weight.
        var volume = Assert.Single(Camera.main.GetComponents<PostProcessVolume>());
        Assert.Equal(1f, volume.weight);
        var paint = Assert.Single(Camera.main.GetComponents<PaintPostProcess>());
        Assert.Equal(1f, paint._weight);
        Assert.NotNull(Camera.main.GetComponent<PostProcessHeightFog>());
        // StartsWith allows the ball's material name to carry text after World02's material name.
        Assert.StartsWith(world02.playerBallMat.name, Player.mRBall.sharedMaterial.name);
        Assert.Same(world02.sceneRoot.transform, wind.main.customSimulationSpace);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ThePreloadLoadsTheWorldHiddenAndBlocksPause()
    {
        StartPlaying();
        Place(PreloadZone, new Vector3(0, 0, 10));
        Run("wait 1");
        var world02 = World02Data();
        Assert.False(world02.sSE.holders[0].activeSelf, "World02's content waits for the switch");
        Assert.NotSame(world02, SceneData.Instance);
        Assert.True(Vector3.Distance(world02.sceneStart.position, SceneData.Instance.sceneEnd.position) > 1000f, "not moved yet");
        Assert.NotNull(Find("SceneRoot"));
        // While preloading, Start does not pause: the state reads CantPause and time keeps running
        // at 1.
        Run("press Start", "wait 0.2");
        Assert.Contains("state: CantPause", Screen());
        Assert.Contains("timeScale: 1", Screen());

        // Stepping back out and in again must not load World02 a second time; only the two
        // SceneData objects remain.
        Place(PreloadZone - new Vector3(0, 0, 10), Vector3.zero);
        Run("wait 0.2");
        Place(PreloadZone, new Vector3(0, 0, 10));
        Run("wait 1");
        Assert.Equal(2, Object.FindObjectsOfType<SceneData>().Length);
    }

    [Fact]
    public void TheWhiteScreenHoldsThePlayerUntilTheNextWorldIsLoaded()
    {
        StartPlaying();
        // Entering the white screen without passing the preload keeps the player held, with
        // MainMenu still current and no World02.
        Place(WhiteScreenZone, new Vector3(0, 0, 10));
        Run("wait 2");
        var hold = Find("WhiteScreenHold").transform.position;
        Assert.True(Vector3.Distance(hold, Player.rb.position) < 0.01f, "held in place");
        Assert.Equal(1f, ScreenColor.Instance.cGScreen.alpha);
        Assert.Equal("MainMenu", GameManager.Instance.currentLevelName);
        Assert.Null(World02Data());
    }

    [Fact]
    public void PortalsShowByZone()
    {
        StartPlaying();
        GameObject a = Find("PortalGroupA"), b = Find("PortalGroupB");
        Assert.True(a.activeSelf && b.activeSelf, "with no zone held every group shows");
        // z 3225 lies in zone A, z 3275 in zone B and z 3500 in neither.
        Place(new Vector3(0, 60, 3225), Vector3.zero);
        Run("frames 3");
        Assert.True(a.activeSelf && !b.activeSelf, "zone A shows only group A");
        Place(new Vector3(0, 60, 3275), Vector3.zero);
        Run("frames 3");
        Assert.True(!a.activeSelf && b.activeSelf, "zone B shows only group B");
        Place(new Vector3(0, 60, 3500), Vector3.zero);
        Run("frames 3");
        Assert.True(a.activeSelf && b.activeSelf, "leaving every zone shows all again");
        Assert.Empty(Errors);
    }

    [Fact]
    public void EditorLeftoversGoAndTheSceneRootRegistersAtStart()
    {
        // Checked without starting play, so these objects must already be gone once the scene
        // starts.
        Assert.Null(Find("EditorOnlyMarker"));
        Assert.Null(Find("EditorSceneCamera"));
        // Assert.Single fails if there are no entries or more than one, so the test expects
        // exactly one, and it must be SceneRoot.Instance.
        Assert.Same(SceneRoot.Instance, Assert.Single(GameManager.Instance.sR));
        Assert.Same(Find("SpawnStart").GetComponent<SpawnStart>(), SpawnStart.Instance);
    }
}

/*
 * Checks what starting the game sets up: the managers loaded beside the title menu, the first
 * SceneData copied onto the cameras, post-processing, render settings, the ball material and the
 * particle holders, and the saved quality applied again on a restart. The last test resets Engine
 * and registers one scene of its own, to see when the preloader loads the managers and when it
 * leaves the scene alone.
 */
using Kino;
using UnityEngine;
using Xunit;

public class BootTests : Play
{
    [Fact]
    public void PreloaderLoadsTheManagersBesideTheTitle()
    {
        Assert.NotNull(GameManager.Instance);
        Assert.NotNull(UpgradeManager.Instance);
        Assert.Contains("state: Menuing", Screen());
        Assert.Empty(Errors);
    }

    [Fact]
    public void BootAppliesTheFirstSceneAndTheSavedQuality()
    {
        // Two frames give the startup code time to copy the scene settings before they are read.
        Run("frames 2");
        // The first SceneData is copied onto the one main camera, the vcams, the player and the particle holder.
        var data = SceneData.Instance;
        var gm = GameManager.Instance;
        // The far clip of the SceneData camera is the reference both vcams must match.
        float far = data.camGO.GetComponent<Camera>().farClipPlane;
        Assert.Equal(far, gm.VcamPlane.m_Lens.FarClipPlane);
        Assert.Equal(far, gm.VcamBall.m_Lens.FarClipPlane);
        Assert.Same(data.sceneProfile, gm.camVolume.profile);
        var paint = gm.mainCamera.GetComponent<PaintPostProcess>();
        Assert.NotNull(paint);
        Assert.Same(data.camGO.GetComponent<PaintPostProcess>().paintPost, paint.paintPost);
        // The list entry is the live component on the main camera, not the one on the SceneData
        // camera.
        Assert.Same(paint, data.postLists[0]);
        Assert.Equal(data.shadowDrawDistance, QualitySettings.shadowDistance);
        Assert.True(RenderSettings.fog);
        Assert.Equal(data.fogEnd, RenderSettings.fogEndDistance);
        Assert.Same(data.skybox, RenderSettings.skybox);
        // StartsWith allows a suffix on the applied material's name.
        Assert.StartsWith(data.playerBallMat.name, Player.mRBall.sharedMaterial.name);
        var effects = ParticleEffectManager.Instance;
        Assert.Contains(data.effectsToBall[0], effects.particlesEffectBall);
        // The plane effects are moved under the manager's particle holder.
        Assert.Same(effects.particleHolder, data.effectsToPlane[0].transform.parent);

        // Nothing saved yet: the highest preset is applied and saved.
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        // Index 0 is the highest preset; it is also written to the save.
        Assert.Equal(0, SaveManager.Instance.LoadInt("Quality"));

        // A saved quality is applied again when the game starts on the same device.
        SaveManager.Instance.SaveInt("Quality", 2);
        // Booting the same device again reads the saved 2 instead of saving 0.
        Boot("device1");
        Run("frames 2");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(2, QualityManager.Instance.currentQualityIndex);
        // Quality 2 brings the low post-processing profile and turns the camera's Fog component
        // off.
        Assert.Same(QualityManager.Instance.world01PpLow, GameManager.Instance.camVolume.profile);
        Assert.False(GameManager.Instance.mainCamera.GetComponent<Fog>().enabled);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("Sandbox", true, true)]
    [InlineData("Sandbox NOLOAD", true, false)]
    [InlineData("Sandbox", false, false)]
    public void PreloaderLeavesANoLoadOrUnbuiltSceneAlone(string scene, bool inBuild, bool managersLoaded)
    {
        // Clears everything so only the registered scene exists; inBuild marks whether it counts
        // as part of the build.
        Engine.Reset();
        Engine.RegisterScene(scene, () => new GameObject("SandboxContent"), inBuild);
        Engine.Start(scene);
        Run("frames 2");
        Assert.NotNull(Find("SandboxContent"));
        // Only a built scene without the NOLOAD suffix gets the managers, while its own content is
        // created in all three cases.
        Assert.Equal(managersLoaded, GameManager.Instance != null);
        Assert.Equal(managersLoaded, UpgradeManager.Instance != null);
    }
}

/*
 * Checks effects that hand values to materials, meshes or objects: ink painting the ball's vertex
 * colours, startup setup of grass, hidden walls, the cloud render target, the paint post-process
 * and the trails, effects set by zones along the course, and the painterly filter classes whose
 * fields are derived from debug inputs. Painted counts vertices with green above 1.5; painting
 * adds full green on top of a vertex's own colour, so a painted vertex with base green 1 reaches
 * 2. Most tests start with StartPlaying and move the ball with Place; the filter test builds the
 * classes directly without running the game.
 */
using BezierSolution;
using UnityEngine;
using UnityPostEffecs;
using Xunit;

/// <summary>Effects that hand their values to a material, a mesh or an object.</summary>
public class EffectTests : Play
{
    /// <summary>Vertices of the ball's mesh the ink has painted green.</summary>
    static int Painted()
    {
        int n = 0;
        // 1.5 sits between an unpainted green of at most 1 and a painted one of about 2.
        foreach (var c in Player.ballGO.GetComponent<MeshFilter>().sharedMesh.colors) if (c.g > 1.5f) n++;
        return n;
    }

    [Fact]
    public void Effects()
    {
        StartPlaying();
        Assert.Equal(0, Painted());
        // Rolling at 5 units per second through the ink pool at z 510.
        Place(new Vector3(0, 1, 510), new Vector3(0, 0, 5));
        Run("wait 0.5");
        Assert.True(Painted() > 0, "the ink pool paints the ball");

        Place(new Vector3(0, 1, 590), Vector3.zero);
        Run("wait 2.5");
        // 2.5 s away from the pool at z 590 clears the paint.
        Assert.Equal(0, Painted());
        Assert.Empty(Errors);
    }

    [Fact]
    public void InkPaintsEachVertexFromItsOwnColour()
    {
        StartPlaying();
        var painter = MeshPainter.Instance;
        var origin = new Color[painter.ballMesh.vertices.Length];
        // Gives each vertex its own colour, with green 1; vertex 10 gets (3/7, 1, 1/3).
        for (int i = 0; i < origin.Length; i++) origin[i] = new Color(i % 7 / 7f, 1f, i % 3 / 3f);
        painter.ballMesh.colors = origin;
        // Runs Start again after the colours are set, so painting begins from them.
        painter.Start();
        Place(new Vector3(0, 1, 510), new Vector3(0, 0, 5));
        Run("wait 0.5");
        var colors = Player.ballGO.GetComponent<MeshFilter>().sharedMesh.colors;
        Assert.True(Painted() >= 3, "a whole triangle is painted");
        for (int i = 0; i < colors.Length; i++)
            Assert.Equal(colors[i].g > 1.5f ? Color.green + origin[i] : origin[i], colors[i]);
    }

    [Fact]
    public void StartupEffectsSetUpTheirObjects()
    {
        Run("frames 2");
        var grass = Find("Grass").GetComponent<GrassCopy>();
        Assert.Same(grass.matToCopy.GetTexture("_MainTex"), grass.mainMat.GetTexture("_MainTex"));
        Assert.Same(grass.matToCopy.GetTexture("_NoGrassTex"), grass.mainMat.GetTexture("_NoGrassTex"));
        Assert.Equal(grass.matToCopy.GetFloat("_MainScale"), grass.mainMat.GetFloat("_MainScale"));
        // The predicate skips the grass object's own filter, so exactly one child filter must
        // exist.
        var culling = Assert.Single(grass.GetComponentsInChildren<MeshFilter>(), f => f.gameObject != grass.gameObject);
        // The culling copy sits on layer 14, shares the grass mesh and uses the GameManager's
        // culling material.
        Assert.Equal(14, culling.gameObject.layer);
        Assert.Same(grass.GetComponent<MeshFilter>().sharedMesh, culling.sharedMesh);
        Assert.Same(GameManager.Instance.grassCullingMat, culling.GetComponent<MeshRenderer>().sharedMaterial);

        var wall = Find("InvisibleWall");
        Assert.False(wall.GetComponent<MeshRenderer>().enabled);
        Assert.True(wall.GetComponent<Collider>().enabled, "hidden, still solid");
        Assert.Null(Find("DevHolder"));

        var cloudCam = Find("CloudCamera").GetComponent<Camera>();
        // The cloud camera's render texture is as wide as the screen and is the same texture bound
        // as _CloudRT.
        Assert.Equal(UnityEngine.Screen.width, cloudCam.targetTexture.width);
        Assert.Same(cloudCam.targetTexture, CloudRender.Instance.cloudPost.GetTexture("_CloudRT"));
        var paint = Camera.main.GetComponent<PaintPostProcess>();
        Assert.Equal(paint._weight, paint.paintPost.GetFloat("_weight"));
        var trail = Find("TrailLeft").GetComponent<CustomTrailVertexPlane>();
        Assert.Equal(trail.customPos.position, trail.transform.position);
        Assert.Same(Player.mRPlane.sharedMaterial, trail.planeMat); // the trails wobble with the paper the plane wears

        cloudCam.gameObject.AddComponent<PaintPostProcess>();
        Run("wait 5.1");
        // An extra PaintPostProcess on the cloud camera is gone after 5.1 s.
        Assert.Null(cloudCam.GetComponent<PaintPostProcess>());
    }

    [Fact]
    public void ATrailPointWithoutATargetOfItsOwnFollowsTheBone()
    {
        Run("frames 2");
        var trail = Find("TrailLeft").GetComponent<CustomTrailVertexPlane>();
        // A point under the trail's parent at customPos's local position, given bone and reference
        // but no customPos.
        var point = new GameObject("TrailLeftTip");
        point.transform.SetParent(trail.transform.parent, false);
        point.transform.localPosition = trail.customPos.localPosition;
        var free = point.AddComponent<CustomTrailVertexPlane>();
        free.planeMat = trail.planeMat;
        free.boneTr = trail.boneTr;
        free.refTr = trail.refTr;
        Run("frames 2");
        float rest = point.transform.localPosition.y;
        trail.boneTr.localPosition += new Vector3(0f, 0.2f, 0f);
        Run("frames 2");
        Assert.Empty(Errors);
        // Raising the bone by 0.2 must lift the free point by more than 0.15.
        Assert.True(point.transform.localPosition.y > rest + 0.15f);
    }

    [Fact]
    public void ZonesAndNearbyObjectsSetTheirEffects()
    {
        StartPlaying();
        var stream = Find("AirStream").GetComponent<ParticlesFollowBezier>();
        // Read before the player comes near, so the stream starts off.
        Assert.False(stream.enabled, "a far air stream stays off");

        Place(new Vector3(0, 1, 462), new Vector3(0, 0, 5));
        Run("frames 3");
        Assert.True(Find("ShakeCamAnimator").GetComponent<Animator>().enabled, "the zone shakes the camera");

        Place(new Vector3(0, 1, 560), Vector3.zero);
        Run("wait 2.5");
        Assert.True(Painted() > 0, "rain drops ink the ball");

        // At height 50 near z 1392 the Sign object is removed.
        Place(new Vector3(0, 50, 1392), Vector3.zero);
        Run("frames 3");
        Assert.Null(Find("Sign"));

        var puff = Find("CloudParticles");
        Place(new Vector3(0, 60, 2725), Vector3.zero);
        Run("frames 3");
        // Near z 2725 the cloud particles are moved under the player.
        Assert.Same(Player.transform, puff.transform.parent);
        var cloud = CloudPost.Instance.mat;
        Place(new Vector3(0, 60, 2745), Vector3.zero);
        Run("frames 3");
        Assert.True(cloud.GetFloat("_Cutoff") > 0f, "inside a cloud the cloud effect shows");
        Place(new Vector3(0, 60, 3000), Vector3.zero);
        Run("wait 5.1");
        // 5.1 s away from the clouds at z 3000 brings the cutoff back to 0.
        Assert.Equal(0f, cloud.GetFloat("_Cutoff"));
        Assert.True(stream.enabled, "a near air stream runs");
    }

    [Fact]
    public void PainterlyParametersFollowTheirRules()
    {
        var blurIn = new DebugOptions.InsGBlur { LOD = 2, SampleLen = 20 };
        var blur = new GBlur();
        blur.Set(blurIn);
        // LOD 2 gives TileSize 4 and BlurSize 20 / 4 = 5.
        Assert.Equal(1 << blurIn.LOD, blur.TileSize);
        Assert.Equal(blurIn.SampleLen / blur.TileSize, blur.BlurSize);
        Assert.True(blur.UsePreCalc);
        Assert.Equal(-blur.Mean, blur.OffsetX[0]);
        Assert.Equal(blur.TileSize, blur.OffsetX[1] - blur.OffsetX[0]);
        Assert.Equal(blur.TileSize, blur.OffsetY[blur.BlurSize] - blur.OffsetY[0]);
        blur.Set(new DebugOptions.InsGBlur { LOD = 2, SampleLen = 1 });
        // A SampleLen of 1 is raised to the tile size, 4 here.
        Assert.Equal(blur.TileSize, blur.SampleLen);
        blur.Set(new DebugOptions.InsGBlur { LOD = 0, SampleLen = 20 });
        // LOD 0 gives TileSize 1 and BlurSize 20, a kernel too large for the tables.
        Assert.False(blur.UsePreCalc, "a kernel over 16x16 skips the tables");

        var sharpen = new Sharpen();
        sharpen.Set(new DebugOptions.InsSharpen { LOD = 2, SampleLen = 20 });
        blur.Set(blurIn);
        // Sharpen with the same LOD and length shares the blur's sigma and size.
        Assert.Equal(blur.InvDomainSigma, sharpen.InvDomainSigma);
        Assert.Equal(blur.BlurSize, sharpen.BlurSize);

        var lic = new LIC();
        var debug = new DebugOptions { LICSigma = 3f };
        lic.Set(debug);
        Assert.Equal(debug.LICSigma, lic.MaxLen);
        // Sigma 3 gives MaxLen 3 and Variance 1 / 18, about 0.0556.
        Assert.Equal(1f / (2f * debug.LICSigma * debug.LICSigma), lic.Variance, 6);

        var noise = new FNoise();
        var noiseIn = new DebugOptions.InsFNoise();
        noise.Set(noiseIn);
        // The three noise sizes go into x, y and z with w 0.
        Assert.Equal(new Vector4(noiseIn.Size1, noiseIn.Size2, noiseIn.Size3, 0f), noise.Size);

        var outline = new Outline();
        outline.Set(new InsOutline());
        Assert.Equal(1f, outline.Size * outline.InvSize, 6);
        var akf = new AKF();
        akf.Set(new InsAKF());
        Assert.InRange(akf.MaskRadius, 4f, akf.Radius);
        float side = 1.5f * Mathf.PI / 8f; // the default side overlap, in steps of pi/8
        // With side about 0.589 rad, cos is about 0.831 and sin squared about 0.309, so OverlapX
        // must be near 0.309 times OverlapY minus 0.831.
        Assert.Equal(0f, akf.OverlapX + Mathf.Cos(side) - akf.OverlapY * Mathf.Sin(side) * Mathf.Sin(side), 4);
    }
}

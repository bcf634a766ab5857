// Helpers for the course scenes ("MainMenu", "World02"): assets shared between scenes, zones, ground and splines.
using System;
using System.Collections.Generic;
using BezierSolution;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public static partial class SceneBuilder
{
    // Unity keeps a profile or material used by several scenes as one asset: here one instance per name until
    // Engine.Reset. Names used: "World01Profile", "World01ProfileLow", "World02Profile", "World02ProfileLow"
    // (SceneData.sceneProfile and QualityManager's world profiles), "Sand" (World02's ground, QualityManager.sandMat),
    // "World01PlayerPlane" (MainMenu's SceneData.playerPlaneMat and the wing trails).
    static class SharedStore
    {
        internal static readonly Dictionary<string, UnityEngine.Object> items = new Dictionary<string, UnityEngine.Object>();
        static SharedStore() { Engine.OnReset += items.Clear; }
    }

    public static T Shared<T>(string name, Func<T> create) where T : UnityEngine.Object
    {
        if (SharedStore.items.TryGetValue(name, out var found) && found is T t && t != null) return t;
        t = create();
        t.name = name;
        SharedStore.items[name] = t;
        return t;
    }

    public static PostProcessProfile SharedProfile(string name) => Shared(name, () => new PostProcessProfile());

    public static Material SharedMaterial(string name) => Shared(name, () => Material(name));

    // A paper the plane wears, with the wobble settings its shader and the wing trails (CustomTrailVertexPlane) read;
    // the flight writes _DisplacementSpeed and _DisplacementLerp to the one the plane wears.
    public static Material PlanePaperMaterial(string name) => Shared(name, () =>
    {
        var m = Material(name);
        m.SetFloat("_DisplacementFrequency", 2f);
        m.SetFloat("_DisplacementStrength", 0.05f);
        m.SetFloat("_DisplacementSpeed", 0f);
        m.SetFloat("_DisplacementLerp", 0f);
        m.SetFloat("_UpliftLerp", 0f);
        return m;
    });

    // A trigger zone on layer 2 (Ignore Raycast), so the ground and altitude rays of the player pass through it.
    public static GameObject Zone(string name, Transform parent, Vector3 center, Vector3 size)
        => Box(name, parent, center, size, true, 2).gameObject;

    // Solid ground (layer 0) whose top is at topY, from zFrom to zTo along Z, centred on x.
    public static BoxCollider Ground(string name, Transform parent, float x, float width, float zFrom, float zTo, float topY = 0f)
        => Box(name, parent, new Vector3(x, topY - 5f, (zFrom + zTo) * 0.5f), new Vector3(width, 10f, zTo - zFrom), false, 0);

    // A BezierSpline through the given world points (its BezierPoints are its children, in order).
    public static BezierSpline Spline(string name, Transform parent, params Vector3[] points)
    {
        var spline = Add<BezierSpline>(Object(name, parent, points[0]));
        for (int i = 0; i < points.Length; i++)
            Add<BezierPoint>(Object(name + "Point" + i, spline.transform, points[i]));
        return spline;
    }

    // Three Gerstner waves as the water and flag shaders read them (xy direction, z steepness, w wavelength).
    public static Material WaveMaterial(string name, float height, float speed)
    {
        var m = Material(name);
        m.SetVector("_WaveA", new Vector4(1f, 0f, 0.25f, 30f));
        m.SetVector("_WaveB", new Vector4(0f, 1f, 0.2f, 20f));
        m.SetVector("_WaveC", new Vector4(1f, 1f, 0.15f, 12f));
        m.SetFloat("_Height", height);
        m.SetFloat("_Speed", speed);
        return m;
    }

    // A particle system whose renderer holds a blank material (scripts read renderer.material).
    public static ParticleSystem ParticlesWithRenderer(string name, Transform parent, Vector3 position)
    {
        var ps = Particles(name, parent);
        ps.transform.position = position;
        Add<ParticleSystemRenderer>(ps.gameObject).sharedMaterial = Material(name + "Material");
        return ps;
    }

    // A blank mesh renderer with a two-triangle quad of the given size (for scripts that read a mesh).
    public static MeshFilter Quad(GameObject go, float width, float length)
    {
        var mesh = new Mesh { name = go.name + "Mesh" };
        mesh.vertices = new[] { new Vector3(-width / 2, 0, -length / 2), new Vector3(width / 2, 0, -length / 2), new Vector3(-width / 2, 0, length / 2), new Vector3(width / 2, 0, length / 2) };
        mesh.triangles = new[] { 0, 2, 1, 1, 2, 3 };
        var filter = Add<MeshFilter>(go);
        filter.sharedMesh = mesh;
        Add<MeshRenderer>(go).sharedMaterial = Material(go.name + "Material");
        return filter;
    }
}

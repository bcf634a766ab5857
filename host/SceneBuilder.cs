// Small helpers to build the scenes in C#, as the Unity editor would have laid them out.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// Parenting with worldPositionStays false keeps the new object at its parent's origin, with no
    /// rotation relative to the parent.
    /// </summary>
    public static GameObject Object(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The position is set after parenting and is a world position, so callers pass world
    /// coordinates even for children (for example origin + offset in World02Scene).
    /// </summary>
    public static GameObject Object(string name, Transform parent, Vector3 position)
    {
        var go = Object(name, parent);
        go.transform.position = position;
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>
    /// center is the object's world position. The collider itself is centred on the object, and the
    /// layer defaults to 0.
    /// </summary>
    public static BoxCollider Box(string name, Transform parent, Vector3 center, Vector3 size, bool trigger, int layer = 0)
    {
        var go = Object(name, parent, center);
        go.layer = layer;
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The object is created with a RectTransform from the start, so UI components added later lay
    /// out against the parent RectTransform.
    /// </summary>
    public static GameObject Ui(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        var t = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static CanvasGroup Group(string name, Transform parent, float alpha = 1)
    {
        var g = Ui(name, parent).AddComponent<CanvasGroup>();
        g.alpha = alpha;
        return g;
    }

    /// <summary>
    /// label and onClick are both optional. A null label adds no child Text, and a null onClick
    /// adds no listener.
    /// </summary>
    public static Button Button(string name, Transform parent, string label, UnityAction onClick)
    {
        var go = Ui(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        if (label != null) Text("Text", go.transform, label);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// Every call makes a new Standard-shader material. Two calls with one name give two distinct
    /// materials.
    /// </summary>
    public static Material Material(string name) => new Material(Shader.Find("Standard")) { name = name };

    /// <summary>
    /// This makes a mono 44100 Hz clip of seconds × 44100 samples, at least 1. For example, 0.5 s
    /// gives 22050 samples, and 0 or negative seconds give one sample.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) =>
        AudioClip.Create(name, Mathf.Max(1, (int)(seconds * 44100)), 1, 44100, false);

    /// <summary>
    /// Auto-play is turned off, so callers that want playback on awake must turn it back on (as the
    /// cloud puff at 249 does).
    /// </summary>
    public static ParticleSystem Particles(string name, Transform parent)
    {
        var go = Object(name, parent);
        var ps = go.AddComponent<ParticleSystem>();
        var main = ps.main;
        main.playOnAwake = false;
        return ps;
    }
}

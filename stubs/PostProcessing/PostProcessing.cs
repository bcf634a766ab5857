// Stand-in for Unity's Post-processing Stack (not here; nothing is drawn): volumes keep their
// profile, weight and priority, profiles keep their effect settings, the layer keeps its
// anti-aliasing choice and TAA settings.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public partial class ParameterOverride<T>
    {
        public T value;
        public bool overrideState;

        public void Override(T x) { overrideState = true; value = x; }
        public static implicit operator T(ParameterOverride<T> parameter) => parameter.value;
    }

    [Serializable] public partial class FloatParameter : ParameterOverride<float> { }
    [Serializable] public partial class IntParameter : ParameterOverride<int> { }
    [Serializable] public partial class BoolParameter : ParameterOverride<bool> { }
    [Serializable] public partial class ColorParameter : ParameterOverride<Color> { }

    [Serializable]
    public partial class PostProcessEffectSettings
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = true, overrideState = true };
    }

    public partial class PostProcessProfile : Object
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = GetSetting<T>();
            return outSetting != null;
        }

        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (var s in settings) if (s is T t) return t;
            return null;
        }

        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            var s = new T();
            settings.Add(s);
            return s;
        }
    }

    public partial class PostProcessVolume : MonoBehaviour
    {
        PostProcessProfile profileOverride;

        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        [Range(0f, 1f)] public float weight = 1f;
        public float priority;

        /// <summary>The profile this volume uses: the one set here, else the shared one.</summary>
        public PostProcessProfile profile
        {
            get => profileOverride != null ? profileOverride : sharedProfile;
            set => profileOverride = value;
        }
    }

    public partial class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None, TemporalAntialiasing }

        public Antialiasing antialiasingMode = Antialiasing.None;
        public TemporalAntialiasing temporalAntialiasing = new TemporalAntialiasing();
    }

    [Serializable]
    public sealed partial class TemporalAntialiasing
    {
        public float jitterSpread = 0.75f;
        public float sharpness = 0.25f;
        public float stationaryBlending = 0.95f;
        public float motionBlending = 0.85f;
    }
}

// Stand-in for Unity's Post-processing Stack (not here; nothing is drawn): volumes keep their
// profile, weight and priority, the layer keeps its anti-aliasing choice and TAA settings.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    public partial class PostProcessProfile : Object { }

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

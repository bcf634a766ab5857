// Stand-in for AMD FidelityFX Super Resolution 3 for Unity (not here): the upscaler's camera
// effect keeps its settings and copies the image through unchanged.
namespace FidelityFX
{
    public static partial class Fsr3Upscaler
    {
        public enum QualityMode { Quality, Performance, Ultraperformance }
    }
}

namespace FidelityFX.FSR3
{
    using UnityEngine;

    public partial class Fsr3UpscalerImageEffect : MonoBehaviour
    {
        public Fsr3Upscaler.QualityMode qualityMode = Fsr3Upscaler.QualityMode.Quality;
        public bool performSharpenPass = true;
        public bool enableAutoExposure = true;

        void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
    }

    public partial class Fsr3UpscalerImageEffectHelper : MonoBehaviour { }

    public partial class Fsr3UpscalerAssets : Object { }
}

// Stand-in for the UnityPostEffecs painterly camera effect (its package part is not here; the
// game's own parameter classes in src/UnityPostEffecs stay, compiled beside this file): nothing
// is drawn, but while enabled, each rendered frame, PostEffects fills those classes from the
// parameter collections it holds, as the effect does, then copies the image through;
// DebugOptions holds the tuning values the parameter classes read; the Inspector attributes
// they use.
using System;
using UnityEngine;

namespace UnityPostEffecs
{
    /// <summary>Draws a button that calls the named method in the Inspector (no Inspector here).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public partial class ButtonAttribute : PropertyAttribute
    {
        public readonly string MethodName, Label;
        public ButtonAttribute(string methodName, string label) { MethodName = methodName; Label = label; }
    }

    /// <summary>One brush layer of the stroke-based rendering pass.</summary>
    [Serializable]
    public partial class SBRLayerAttribute { }

    [Serializable]
    public partial class InsWCR
    {
        public float Bleeding = 10f;
        public float EdgeDarkingSize = 0.35f;
    }

    public partial class PostEffects : MonoBehaviour
    {
        public InsWCR WCRParameters = new InsWCR();
        public InsAKF AKFParameters = new InsAKF();
        public InsOutline OutlineParameters = new InsOutline();
        public DebugOptions Options = new DebugOptions();

        public readonly AKF AKF = new AKF();
        public readonly GBlur GBlur = new GBlur();
        public readonly LIC LIC = new LIC();
        public readonly FNoise FNoise = new FNoise();
        public readonly Outline Outline = new Outline();
        public readonly Sharpen Sharpen = new Sharpen();

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            AKF.Set(AKFParameters);
            GBlur.Set(Options.GBlurParameters);
            LIC.Set(Options);
            FNoise.Set(Options.FNoiseParameters);
            Outline.Set(OutlineParameters);
            Sharpen.Set(Options.SharpenParameters);
            Graphics.Blit(source, destination);
        }
    }

    [Serializable]
    public partial class DebugOptions
    {
        public float LICScale = 1f;
        public float LICSigma = 2f;
        public InsFNoise FNoiseParameters = new InsFNoise();
        public InsGBlur GBlurParameters = new InsGBlur();
        public InsSharpen SharpenParameters = new InsSharpen();

        [Serializable]
        public partial class InsFNoise
        {
            public float Size1 = 1f, Size2 = 2f, Size3 = 4f;
            public float Scale1 = 1f, Scale2 = 0.5f, Scale3 = 0.25f;
            public float Speed1 = 0.1f, Speed2 = 0.2f, Speed3 = 0.4f;
        }

        [Serializable]
        public partial class InsGBlur
        {
            public int LOD = 2;
            public int SampleLen = 20;
            public float DomainSigma = 0.5f;
            public float DomainBias = 1f;
        }

        [Serializable]
        public partial class InsSharpen
        {
            public bool UnsharpMask;
            public int LOD = 2;
            public int SampleLen = 20;
            public float DomainSigma = 0.5f;
            public float DomainBias = 1f;
            public float Sharpness = 1f;
        }
    }
}

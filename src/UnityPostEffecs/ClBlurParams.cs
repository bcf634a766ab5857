/*
 * Holds serializable, inspector-editable parameter sets for several image filters, one class per
 * filter, each with default field values. Where bounds are declared as constants, the Range
 * attributes use them to limit the inspector sliders. Each Button attribute pairs a
 * DefaultParameters flag with a method name and a label.
 */
using UnityEngine;

namespace UnityPostEffecs
{
    /// <summary>
    /// Parameter collection for SBR
    /// </summary>
    [System.Serializable]
    public class InsSBR
    {
        /// <summary>
        /// These bounds are const because attribute arguments must be compile-time constants, so
        /// the Range slider on GridScale can use them directly.
        /// </summary>
        internal const float GridScaleMin = 0.1f;
        internal const float GridScaleMax = 2.0f;

        [Button("SetDefaultParamsSBR", "Set Default Parameters")]
        [SerializeField] internal bool DefaultParameters = false;
        [SerializeField] internal SBRLayerAttribute[] Layers;
        [SerializeField] [Range(GridScaleMin, GridScaleMax)] internal float GridScale = 1.0f;
    }

    /// <summary>
    /// Parameter collection for Bilateral Fast
    /// </summary>
    [System.Serializable]
    public class InsBF
    {
        [Button("SetDefaultParamsBF", "Set Default Parameters")]
        [SerializeField] internal bool DefaultParameters = false;

        /// <summary>
        /// HideInInspector keeps this flag serialized, so its value persists with the object, but
        /// it is not drawn in the inspector and can only change through code or the serialized
        /// data.
        /// </summary>
        [HideInInspector]
        [SerializeField] internal bool FlowBased;

        internal const int BlurCountMin = 1;
        internal const int BlurCountMax = 20;

        /// <summary>
        /// Range only limits the inspector slider, so a value assigned from code outside 1 to 20 is
        /// not clamped here.
        /// </summary>
        [SerializeField] [Range(BlurCountMin, BlurCountMax)] internal int BlurCount = 4;
        [SerializeField] [Range(0.1f, 20.0f)] internal float SampleLen = 10.0f;
        [SerializeField] [Range(0.1f, 20.0f)] internal float DistanceSigma = 10.0f;
        [SerializeField] [Range(0.1f, 2.0f)]  internal float DistanceBias = 1.0f;
        [SerializeField] [Range(0.1f, 4.0f)]  internal float ColorSigma = 2.0f;
        [SerializeField] [Range(0.1f, 128.0f)]  internal float ColorBias = 64f;
        [SerializeField] [Range(1.0f, 1024.0f)] internal float ColorThreshold = 4.0f;
        [SerializeField] [Range(1.0f, 10.0f)] internal float StepDirScale = 2.0f;
        [SerializeField] [Range(1.0f, 4.0f)] internal float StepLenScale = 1.0f;
    }

    /// <summary>
    /// Parameter collection for Anisotropic Kuwahara
    /// </summary>
    [System.Serializable]
    public class InsAKF
    {
        [Button("SetDefaultParamsAKF", "Set Default Parameters")]
        [SerializeField] internal bool DefaultParameters = false;

        internal const float RadiusMin = 4f;
        internal const float RadiusMax = 32f;

        /// <summary>
        /// Radius defaults to 16, the midpoint of the 4 to 32 slider range set by the constants
        /// above.
        /// </summary>
        [SerializeField] [Range(RadiusMin, RadiusMax)] internal float Radius = 16f;
        [SerializeField] [Range(0.2f, 1.0f)] internal float MaskRadiusRatio = 0.5f;
        [SerializeField] [Range(0.1f, 8.0f)] internal float Sharpness = 8f;
        [SerializeField] [Range(0.1f, 3.0f)] internal float SideOverlap = 1.5f;
        [SerializeField] [Range(0.1f, 1.0f)] internal float CenterOverlap = 0.3f;
    }
    
    
    
    
    
    /// <summary>
    /// Parameter collection for SNN
    /// </summary>
    [System.Serializable]
    public class InsSNN
    {
        internal const int RadiusMin = 1;
        internal const int RadiusMax = 20;
        
        /// <summary>
        /// Because the field and both bounds are int, the slider moves in whole steps from 1 to 20.
        /// </summary>
        [SerializeField] [Range(RadiusMin, RadiusMax)] internal int Radius = 8;
    }
    
    
    
    
    /// <summary>
    /// Parameter collection for Outline
    /// </summary>
    [System.Serializable]
    public class InsOutline
    {
        internal const float SizeMin = 1;
        internal const float SizeMax = 5;
        
        /// <summary>
        /// The float constants 1 and 5 bound this slider, so Size can take fractional values such
        /// as 2.5.
        /// </summary>
        [SerializeField] [Range(SizeMin, SizeMax)] internal float Size = 3;
        [SerializeField] [Range(0f, 0.2f)] internal float Opacity = 0.1f;
        [SerializeField] [Range(0f, 2f)] internal float Detail = 1f;
    }
}

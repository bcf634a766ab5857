/*
 * Switches the game between three graphics presets (indices 0, 1 and 2) and reconfigures the
 * camera's effect stack to match. ChangeQuality applies the Unity quality level while carrying the
 * current shadow distance across it, and saves the index through SaveManager. It then works out
 * which world is showing by comparing the camera volume's profile with two pairs of assigned
 * profiles, and sets effects, anti-aliasing, FSR3 upscaling and the sand material to match. It
 * finishes by starting WaitCam, which switches the camera, the volume and any active FSR
 * components off for one frame and then back on.
 */
using System;
using System.Collections;
using FidelityFX;
using FidelityFX.FSR3;
using Kino;
using PI.NGSS;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityPostEffecs;
using UnityStandardAssets.ImageEffects;
using Random = UnityEngine.Random;

public class QualityManager : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this, so a QualityManager that wakes later replaces an earlier one as the
    /// shared reference.
    /// </summary>
    public static QualityManager Instance { get; private set; }

    /// <summary>
    /// Each world has a full profile and a low profile. ChangeQuality also uses these pairs to tell
    /// which world is active, so nothing but the quality level changes unless the volume holds one
    /// of these four references.
    /// </summary>
    public PostProcessProfile world01Pp, world01PpLow;
    public PostProcessProfile world02Pp, world02PpLow;

    /// <summary>
    /// sandMat is overwritten in place from sandValueHigh at index 0, or from sandValueLow at
    /// indices 1 and 2. This happens only in the world02 branch.
    /// </summary>
    public Material sandMat, sandValueHigh, sandValueLow;

    public RenderTexture rtMain, rtAdd;

    /// <summary>
    /// Mirrors the last value passed to ChangeQuality, which is the value saved under "Quality".
    /// </summary>
    [HideInInspector] public int currentQualityIndex = 0;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The initial 500 is never used, because ChangeQuality reads the live shadow distance before
    /// it reads this field.
    /// </summary>
    private float shadowOldDistance = 500;
    
    /// <summary>
    /// Index 0 turns on the most effects and index 2 the fewest. Any other index still changes the
    /// Unity quality level, saves the index and runs WaitCam, but leaves every camera effect
    /// unchanged.
    /// </summary>
    public void ChangeQuality(int qualityValue)
    {
        currentQualityIndex = qualityValue;
        // SetQualityLevel replaces shadowDistance with the new level's own value. Capturing it
        // here and writing it back after the switch keeps the shadow range the same across
        // presets.
        shadowOldDistance = QualitySettings.shadowDistance;
        QualitySettings.SetQualityLevel(qualityValue);
        // The index is saved before the profile check, so it is stored even if neither world
        // matches.
        SaveManager.Instance.SaveInt("Quality", qualityValue);
        QualitySettings.shadowDistance = shadowOldDistance;
        
        // The check accepts both profiles of a world because an earlier call may have swapped in
        // the low one. For example, index 2 leaves world01PpLow on the volume; a later call with 0
        // still enters this branch and restores world01Pp.
        if(CameraManager.Instance.GetComponent<PostProcessVolume>().profile == world01Pp || CameraManager.Instance.GetComponent<PostProcessVolume>().profile == world01PpLow)
        {
            if (qualityValue == 0)
            {
                CameraManager.Instance.GetComponent<PostProcessVolume>().profile = world01Pp;

                // PostEffects is off in every world01 preset; only world02 presets 0 and 1 turn it
                // on.
                CameraManager.Instance.GetComponent<PostEffects>().enabled = false;

                CameraManager.Instance.GetComponent<Fog>().enabled = true;

                CameraManager.Instance.GetComponent<ContrastStretch>().enabled = true;

                CameraManager.Instance.GetComponent<TiltShift>().enabled = true;

                CameraManager.Instance.GetComponent<PostProcessLayer>().antialiasingMode =
                    PostProcessLayer.Antialiasing.None;

                // NGSS_Directional on the scene light stays on for indices 0 and 1 and is turned
                // off at index 2.
                SceneData.Instance.light.GetComponent<NGSS_Directional>().enabled = true;
                
                //FSR
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enabled = true;

                // The FSR3 mode sets how far below output resolution the scene renders: Quality at
                // 0, Performance at 1 and Ultraperformance at 2.
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().qualityMode = Fsr3Upscaler.QualityMode.Quality;
                
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffectHelper>().enabled = true;
                
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enableAutoExposure = false;

            }
            
            else if (qualityValue == 1)
            {
                // Index 1 shares the low profile with index 2. It differs by keeping Fog,
                // ContrastStretch and NGSS shadows on and by using a milder FSR mode.
                CameraManager.Instance.GetComponent<PostProcessVolume>().profile = world01PpLow;
                
                CameraManager.Instance.GetComponent<PostEffects>().enabled = false;

                CameraManager.Instance.GetComponent<Fog>().enabled = true;

                CameraManager.Instance.GetComponent<ContrastStretch>().enabled = true;

                CameraManager.Instance.GetComponent<TiltShift>().enabled = false;

                CameraManager.Instance.GetComponent<PostProcessLayer>().antialiasingMode =
                    PostProcessLayer.Antialiasing.None;

                SceneData.Instance.light.GetComponent<NGSS_Directional>().enabled = true;
                
                //FSR
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enabled = true;

                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().qualityMode = Fsr3Upscaler.QualityMode.Performance;
                
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enableAutoExposure = false;
                // In every branch the helper is enabled or disabled together with the upscaler,
                // and WaitCam relies on this when it checks only the helper.
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffectHelper>().enabled = true;
            }
            
            else if (qualityValue == 2)
            {
                CameraManager.Instance.GetComponent<PostProcessVolume>().profile = world01PpLow;
                
                CameraManager.Instance.GetComponent<PostEffects>().enabled = false;

                CameraManager.Instance.GetComponent<Fog>().enabled = false;

                CameraManager.Instance.GetComponent<ContrastStretch>().enabled = false;

                CameraManager.Instance.GetComponent<TiltShift>().enabled = false;

                CameraManager.Instance.GetComponent<PostProcessLayer>().antialiasingMode =
                    PostProcessLayer.Antialiasing.None;

                SceneData.Instance.light.GetComponent<NGSS_Directional>().enabled = false;
                
                //FSR
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enabled = true;

                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().qualityMode = Fsr3Upscaler.QualityMode.Ultraperformance;
                
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enableAutoExposure = false;
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffectHelper>().enabled = true;
            }
        }
        else if(CameraManager.Instance.GetComponent<PostProcessVolume>().profile == world02Pp || CameraManager.Instance.GetComponent<PostProcessVolume>().profile == world02PpLow)
        {
            // World02 uses watercolour-style PostEffects, SunShafts, PencilContour and HexBokeh,
            // which the world01 branch never touches.
            if (qualityValue == 0)
            {
                CameraManager.Instance.GetComponent<PostProcessVolume>().profile = world02Pp;

                CameraManager.Instance.GetComponent<PostEffects>().enabled = true;
                // Bleeding and edge darkening are 10 and .35 at index 0, and 4.2 and .20 at index
                // 1. Index 2 disables PostEffects and leaves these values as they were.
                CameraManager.Instance.GetComponent<PostEffects>().WCRParameters.Bleeding = 10;
                CameraManager.Instance.GetComponent<PostEffects>().WCRParameters.EdgeDarkingSize = .35f;

                CameraManager.Instance.GetComponent<SunShafts>().enabled = true;

                CameraManager.Instance.GetComponent<ContrastEnhance>().enabled = true;

                //PostProcessing Antialiasing
                CameraManager.Instance.GetComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;

                // The top world02 preset uses stronger temporal settings (jitter .737, stationary
                // blending .912) than index 1 (.325 and .497). Index 2 turns temporal
                // anti-aliasing off.
                CameraManager.Instance.GetComponent<PostProcessLayer>().temporalAntialiasing.jitterSpread = .737f;
                CameraManager.Instance.GetComponent<PostProcessLayer>().temporalAntialiasing.stationaryBlending = .912f;
                CameraManager.Instance.GetComponent<PostProcessLayer>().temporalAntialiasing.motionBlending = .801f;
                CameraManager.Instance.GetComponent<PostProcessLayer>().temporalAntialiasing.sharpness = .13f;

                CameraManager.Instance.GetComponent<PencilContour>().enabled = true;
                
                //FSR
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enabled = false;

                // World02 index 0 renders at full resolution, relying on temporal anti-aliasing
                // with FSR off. WaitCam will therefore not turn FSR back on after this call.
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffectHelper>().enabled = false;
                
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enableAutoExposure = false;

                CameraManager.Instance.GetComponent<PencilContour>().enabled = true;
                // Contour sample distance and depth sensitivity are 1 and .8 here, .6 and .6 at
                // index 1, and the contour is off at index 2.
                CameraManager.Instance.GetComponent<PencilContour>().sampleDistance = 1f;
                CameraManager.Instance.GetComponent<PencilContour>().sensitivityDepth = .8f;

                CameraManager.Instance.GetComponent<HexBokeh>().enabled = true;

                sandMat.CopyPropertiesFromMaterial(sandValueHigh);
            }
            
            else if (qualityValue == 1)
            {
                CameraManager.Instance.GetComponent<PostProcessVolume>().profile = world02Pp;

                CameraManager.Instance.GetComponent<PostEffects>().enabled = true;
                CameraManager.Instance.GetComponent<PostEffects>().WCRParameters.Bleeding = 4.2f;
                CameraManager.Instance.GetComponent<PostEffects>().WCRParameters.EdgeDarkingSize = .20f;

                CameraManager.Instance.GetComponent<SunShafts>().enabled = true;

                CameraManager.Instance.GetComponent<ContrastEnhance>().enabled = false;

                CameraManager.Instance.GetComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;

                CameraManager.Instance.GetComponent<PostProcessLayer>().temporalAntialiasing.jitterSpread = .325f;
                CameraManager.Instance.GetComponent<PostProcessLayer>().temporalAntialiasing.stationaryBlending = .497f;
                CameraManager.Instance.GetComponent<PostProcessLayer>().temporalAntialiasing.motionBlending = .63f;
                CameraManager.Instance.GetComponent<PostProcessLayer>().temporalAntialiasing.sharpness = .2f;

                //FSR
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enabled = true;

                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().qualityMode = Fsr3Upscaler.QualityMode.Quality;
                
                // Index 0 never sets performSharpenPass, so the upscaler keeps whatever value it
                // last had, but it is disabled in that preset.
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().performSharpenPass = false;
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffectHelper>().enabled = true;
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enableAutoExposure = false;

                CameraManager.Instance.GetComponent<PencilContour>().enabled = true;
                CameraManager.Instance.GetComponent<PencilContour>().sampleDistance = .6f;
                CameraManager.Instance.GetComponent<PencilContour>().sensitivityDepth = .6f;

                CameraManager.Instance.GetComponent<HexBokeh>().enabled = true;

                sandMat.CopyPropertiesFromMaterial(sandValueLow);
            }
            
            else if (qualityValue == 2)
            {
                // In world02 the lowest preset uses FSR Performance, not the Ultraperformance mode
                // used by world01's lowest preset.
                CameraManager.Instance.GetComponent<PostProcessVolume>().profile = world02PpLow;

                CameraManager.Instance.GetComponent<PostEffects>().enabled = false;

                CameraManager.Instance.GetComponent<SunShafts>().enabled = false;

                CameraManager.Instance.GetComponent<ContrastEnhance>().enabled = false;

                CameraManager.Instance.GetComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.None;
                
                //FSR
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enabled = true;

                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().qualityMode = Fsr3Upscaler.QualityMode.Performance;
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().performSharpenPass = false;
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffectHelper>().enabled = true;
                CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enableAutoExposure = false;

                CameraManager.Instance.GetComponent<PencilContour>().enabled = false;

                CameraManager.Instance.GetComponent<HexBokeh>().enabled = false;

                sandMat.CopyPropertiesFromMaterial(sandValueLow);
            }
        }
        
        // This runs after every call, even when no world branch matched.
        StartCoroutine(WaitCam());
    }
    
    /// <summary>
    /// The camera and volume are re-enabled unconditionally after the frame, whatever their state
    /// was before. The FSR pair is restored only if the helper was on when the coroutine started.
    /// </summary>
    IEnumerator WaitCam()
    {
        bool hasHelper = false;
        CameraManager.Instance.GetComponent<Camera>().enabled = false;
        CameraManager.Instance.GetComponent<PostProcessVolume>().enabled = false;
        // Only the helper's state is checked. The upscaler is switched along with it, which
        // matches because every preset sets the two together.
        if(CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffectHelper>().enabled == true)
        {
            hasHelper = true;
            CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffectHelper>().enabled = false;
            CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enabled = false;
        }
        // Yielding null resumes on the next frame, so the camera skips a single frame of
        // rendering.
        yield return null;
        CameraManager.Instance.GetComponent<Camera>().enabled = true;
        CameraManager.Instance.GetComponent<PostProcessVolume>().enabled = true;
        if (hasHelper)
        {
            CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffectHelper>().enabled = true;
            CameraManager.Instance.GetComponent<Fsr3UpscalerImageEffect>().enabled = true;
        }
    }
}

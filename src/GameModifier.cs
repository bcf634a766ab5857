/*
 * Each frame, finds which registered BiomeMetrics contain the player and settles on target values
 * for fog start distance, hex bokeh focal length and global wind. Targets fall back to scene
 * defaults. It then tweens the CameraManager camera's effects and GlobalWindManager toward those
 * targets with DOTween. Defaults are read from CameraManager's camera in Start and reread from
 * SceneData's camera after each scene finishes. isLerping allows one tween at a time. The tween
 * reads the target fields on every step, so target changes during a blend redirect it, but its
 * duration stays fixed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GameModifier : MonoBehaviour
{
    public static GameModifier Instance { get; private set; }

    /// <summary>
    /// Used when no active biome enables the matching metric.
    /// </summary>
    private float ppFogDistanceDefault, dofHexDefault;
    /// <summary>
    /// The "real" fields are the current targets that the tween moves toward.
    /// </summary>
    private float realPpFogDistance, realDofHex;
    
    private Tween modifierTween;
    public List<BiomeMetrics> biomes = new List<BiomeMetrics>();
    private List<BiomeMetrics> activeBiomes = new List<BiomeMetrics>();
    private bool isLerping = false;
    /// <summary>
    /// The wind default is always a zero direction with strength 1; Start and RefreshDefaultValue
    /// both reset it.
    /// </summary>
    private Vector3 globalWindDir = Vector3.zero;
    private float globalWindStrength = 1;
    private float defaultDurationLerp = 1;
    
    private Vector3 realGlobalWindDir = Vector3.zero;
    private float realGlobalWindStrength = 1;
    private float realDurationLerp = 1;


    private void Awake()
    {
        // No duplicate check: the last instance to run Awake becomes Instance.
        Instance = this;
    }

    private void Start()
    {
        // CameraManager's object must carry both Kino.Fog and HexBokeh at this point.
        ppFogDistanceDefault = CameraManager.Instance.gameObject.GetComponent<Kino.Fog>()._startDistance;
        dofHexDefault = CameraManager.Instance.gameObject.GetComponent<HexBokeh>().focalLength;
        
        globalWindDir = Vector3.zero;
        globalWindStrength = 1;
        
        realPpFogDistance = ppFogDistanceDefault;
        realDofHex = dofHexDefault;
        realGlobalWindDir = globalWindDir;
        realGlobalWindStrength = globalWindStrength;
        
        GameManager.Instance.onNewSceneFinished
            .AddListener(RefreshDefaultValue);
    }

    private void RefreshDefaultValue()
    {
        // If the new scene camera lacks a component, the previous default is kept.
        if(SceneData.Instance.camGO.GetComponent<Kino.Fog>() != null)
        {
            ppFogDistanceDefault = SceneData.Instance.camGO.GetComponent<Kino.Fog>()._startDistance;
        }
        if (SceneData.Instance.camGO.GetComponent<HexBokeh>() != null)
        {
            dofHexDefault = SceneData.Instance.camGO.GetComponent<HexBokeh>().focalLength;
        }
        
        globalWindDir = Vector3.zero;
        globalWindStrength = 1;
    }

    private void Update()
    {
        CheckPlayerModifiers();
    }

    public void CheckPlayerModifiers()
    {
        Vector3 playerPos = PlayerManager.Instance.transform.position;
        // Rebuilt every frame in the order of the biomes list, which sets precedence in
        // ApplyBiomeMetric.
        activeBiomes.Clear();

        foreach (var biome in biomes)
        {
            // Skips entries whose Unity object has been destroyed but not yet removed.
            if (biome == null) continue;
            foreach (var bounds in biome.boundsBiome)
            {
                if (bounds.bounds.Contains(playerPos))
                {
                    activeBiomes.Add(biome);
                    // Stops at the first containing box, so each biome is added at most once.
                    break;
                }
            }
        }
 
        if (activeBiomes.Count == 0)
        {
            ResetToDefault();
        }
        else
        {
            ApplyBiomeMetric();
        }

        ApplyModifierValues();
    }

    private void ResetToDefault()
    {
        realPpFogDistance = ppFogDistanceDefault;
        realDofHex = dofHexDefault;
        realGlobalWindDir = globalWindDir;
        realGlobalWindStrength = globalWindStrength;
        
        realDurationLerp = defaultDurationLerp;
    }

    /// <summary>
    /// For each metric, the first active biome that enables it wins. Example: A enables fog 300,
    /// then B enables fog 800 and wind, giving fog 300 and B's wind.
    /// </summary>
    private void ApplyBiomeMetric()
    {
        float ppFogDistance = ppFogDistanceDefault;
        float dofHexDistance = dofHexDefault;
        Vector3 globalWindDir = Vector3.zero;
        float globalWindStrength = 1;
        float newDurationLerp = 1;
        // The strings only mark which metrics an earlier biome has already claimed.
        HashSet<string> appliedMetrics = new HashSet<string>();

        foreach (var biome in activeBiomes)
        {
            // Overwritten for every active biome whatever its flags, so the last active biome sets
            // the duration.
            newDurationLerp = biome.durationLerp;
            
            if (biome.ppFogDistanceActive && !appliedMetrics.Contains("Fog"))
            {
                ppFogDistance = biome.ppFogDistance;
                appliedMetrics.Add("Fog");
            }
            
            if (biome.dofHexActive && !appliedMetrics.Contains("DOF"))
            {
                dofHexDistance = biome.dofHexDistance;
                appliedMetrics.Add("DOF");
            }
            
            if (biome.globalWindActive && !appliedMetrics.Contains("Wind"))
            {
                globalWindDir = biome.globalWindDir;
                globalWindStrength = biome.globalWindStrength;
                appliedMetrics.Add("Wind");
            }
        }
        
        realDurationLerp = newDurationLerp;
        realPpFogDistance = ppFogDistance;
        realDofHex = dofHexDistance;
        realGlobalWindDir = globalWindDir;
        realGlobalWindStrength = globalWindStrength;
    }

    private void ApplyModifierValues()
    {
        // While a tween runs, no new tween starts.
        if(isLerping)
            return;
        
        // An exact float comparison, so any difference from the target starts a tween.
        if(CameraManager.Instance.gameObject.GetComponent<Kino.Fog>()._startDistance != realPpFogDistance) 
            isLerping = true;
        
        if(CameraManager.Instance.gameObject.GetComponent<HexBokeh>().focalLength != realDofHex) 
            isLerping = true;
        
        if(GlobalWindManager.Instance.globalWindDir != realGlobalWindDir)
            isLerping = true;
        
        if(GlobalWindManager.Instance.globalWindStrength != realGlobalWindStrength)
            isLerping = true;
        
        if(!isLerping)
            return;

        // Start values are fixed here; each tween step lerps from them toward the live target
        // fields.
        float currentPpFogDistance = CameraManager.Instance.gameObject.GetComponent<Kino.Fog>()._startDistance;
        float currentDofHex = CameraManager.Instance.gameObject.GetComponent<HexBokeh>().focalLength;
        Vector3 currentGlobalWindDir = GlobalWindManager.Instance.globalWindDir;
        float currentGlobalWindStrength = GlobalWindManager.Instance.globalWindStrength;
        
        // Tweens x from 0 to 1 linearly over realDurationLerp seconds of scaled time. Fog moving
        // from 500 to 300 over 1 s reads 400 halfway. OnComplete clears isLerping, so the next
        // frame compares again.
        modifierTween = DOTween.To(x =>
        {
            CameraManager.Instance.gameObject.GetComponent<Kino.Fog>()._startDistance = Mathf.Lerp(currentPpFogDistance, realPpFogDistance, x);
            CameraManager.Instance.gameObject.GetComponent<HexBokeh>().focalLength = Mathf.Lerp(currentDofHex, realDofHex, x);
            GlobalWindManager.Instance.globalWindDir =  Vector3.Lerp(currentGlobalWindDir, realGlobalWindDir,x); 
            GlobalWindManager.Instance.globalWindStrength = Mathf.Lerp(currentGlobalWindStrength, realGlobalWindStrength,x);
        }, 0, 1, realDurationLerp).SetEase(Ease.Linear).SetUpdate(false).OnComplete(() => isLerping = false);
    }
}

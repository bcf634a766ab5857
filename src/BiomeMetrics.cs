/*
 * Holds one biome's overrides for fog start distance, hex bokeh focal length and global wind, the
 * boxes where they apply, and how long the blend into them takes. The component adds itself to
 * GameModifier's biome list whenever GameManager raises onNewSceneFinished, skipping duplicates,
 * and removes itself when destroyed. GameModifier then tests the player against these boxes every
 * frame and reads the enabled values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BiomeMetrics : MonoBehaviour
{

    /// <summary>
    /// GameModifier treats the player as inside this biome if the bounds of any one of these
    /// colliders contains the player's position.
    /// </summary>
    public List<BoxCollider> boundsBiome = new List<BoxCollider>();
    public float durationLerp = 1;
    [ShowIf(ActionOnConditionFail.DONT_DRAW, ConditionOperator.AND, nameof(ppFogDistanceActive))]
    public float ppFogDistance = 500;
    [ShowIf(ActionOnConditionFail.DONT_DRAW, ConditionOperator.AND, nameof(dofHexActive))]
    public float dofHexDistance = 30.11f;
    [ShowIf(ActionOnConditionFail.DONT_DRAW, ConditionOperator.AND, nameof(globalWindActive))]
    public Vector3 globalWindDir = new Vector3(0,0,0);
    [ShowIf(ActionOnConditionFail.DONT_DRAW, ConditionOperator.AND, nameof(globalWindActive))]
    public float globalWindStrength = 1;
    
    /// <summary>
    /// Each flag hides its fields in the inspector and also decides whether GameModifier uses that
    /// value at all.
    /// </summary>
    public bool ppFogDistanceActive, dofHexActive, globalWindActive;
    
    // Start is called before the first frame update
    public void Start()
    {
        // Registration waits for the event, so a biome is ignored until onNewSceneFinished fires
        // after its Start.
        GameManager.Instance.onNewSceneFinished
            .AddListener(AddBiome);
    }
    private void AddBiome()
    {
        if(!(GameModifier.Instance.biomes.Contains(this)))
            GameModifier.Instance.biomes.Add(this);
    }
    
    private void OnDestroy()
    {
        if(GameModifier.Instance.biomes.Contains(this))
            GameModifier.Instance.biomes.Remove(this);
    }

    private void OnDrawGizmos()
    {
        // The gizmo line is the wind direction scaled by 100, drawn only when wind is enabled.
        if(globalWindActive == false) return;
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(transform.position,  transform.position + globalWindDir*100);
    }
}

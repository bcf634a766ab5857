/*
 * Singleton that tracks boost charge slots, each from 0 to 1. Start creates one empty slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoostReloadManager : MonoBehaviour
{
    public Color colorOff, colorOn;
    public Material boostMat;
    public static BoostReloadManager Instance { get; private set; }
    void Awake()
    {
        Instance = this;
    }

    public int unlockedBoost = 1;
    public List<float> lerpBoosts = new List<float>(); // 0 .. 1

    void Start()
    {
        lerpBoosts.Add(0);
        boostMat.SetFloat("_LerpValue",0);
    }

    public void ChargeBoost(float value)
    {
        for (int i = 0; i < lerpBoosts.Count; i++)
        {
            // Every slot charges by the same amount, pulses the visual and writes to _LerpValue,
            // so the material shows the last slot's level.
            lerpBoosts[i] = Mathf.Clamp01(lerpBoosts[i]+value);
            BoostPointVisual.Instance.SpawnPoint();
            boostMat.SetFloat("_LerpValue",lerpBoosts[i]);
        }
    }

    public bool HasAvailableBoost()
    {
        for (int i = 0; i < lerpBoosts.Count; i++)
        {
            if(lerpBoosts[i] >= 1) return true;
        }
        return false;
    }

    public void UseBoost()
    {
        // Clamp01 caps each charge at exactly 1, so this finds the last full slot. If no slot is
        // full, nothing changes.
        int lastIndex = lerpBoosts.FindLastIndex(x => x==1);
        if(lastIndex != -1)
        {
            lerpBoosts[lastIndex] = 0;
        }
        
    }
}

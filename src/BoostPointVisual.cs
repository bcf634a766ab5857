/*
 * Singleton that pulses the boost material: SpawnPoint raises a 0..1 level, and Update maps it
 * onto _LerpEffect as 0..0.75 and drains it fully in 0.4 s.
 */
using UnityEngine;

public class BoostPointVisual : MonoBehaviour
{
    public Material boostMat;
    float boostLerp;
    public static BoostPointVisual Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        boostMat.SetFloat("_LerpEffect",Mathf.Lerp(0,0.75f,boostLerp));
        boostLerp = Mathf.Clamp01(boostLerp - Time.deltaTime / 0.4f);
    }

    public void SpawnPoint()
    {
        boostLerp = Mathf.Clamp01(boostLerp + Time.deltaTime/0.25f);
    }
}

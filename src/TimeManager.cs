/*
 * Publishes unscaled time and fixed time as global shader floats every frame.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{

    void Update()
    {
        Shader.SetGlobalFloat("_UnscaledTime", Time.unscaledTime);
        Shader.SetGlobalFloat("_TimeWater", Time.fixedTime);
    }
}

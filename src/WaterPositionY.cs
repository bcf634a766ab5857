using UnityEngine;

/// <summary>
/// On a water object (layer 4): gives the surface's wave offset at a point from the water
/// material's three Gerstner waves, as the shader moves the vertices.
/// </summary>
public class WaterPositionY : MonoBehaviour
{
    public Material waterMat;

    Vector4 waveA, waveB, waveC;

    float height, speed, timeWater;

    /// <summary>
    /// Returns only the summed wave offset at pos, not pos plus the offset.
    /// </summary>
    public Vector3 CheckPosition(Vector3 pos)
    {
        return GerstnerWave(waveA, pos) + GerstnerWave(waveB, pos) + GerstnerWave(waveC, pos);
    }

    void Awake()
    {
        // Read before any caller's physics step, so a water object loaded this frame answers too.
        waveA = waterMat.GetVector("_WaveA");
        waveB = waterMat.GetVector("_WaveB");
        waveC = waterMat.GetVector("_WaveC");
        height = waterMat.GetFloat("_Height");
        speed = waterMat.GetFloat("_Speed");
        timeWater = Shader.GetGlobalFloat("_TimeWater");
    }

    void FixedUpdate()
    {
        timeWater = Shader.GetGlobalFloat("_TimeWater");
    }

    /// <summary>
    /// wave.xy is the direction, z times height the steepness and w the wavelength (not 0).
    /// </summary>
    Vector3 GerstnerWave(Vector4 wave, Vector3 p)
    {
        float steepness = wave.z * height;
        float k = 2 * Mathf.PI / wave.w;
        float c = Mathf.Sqrt(9.8f / k);
        Vector2 d = new Vector2(wave.x, wave.y).normalized;
        float f = k * (Vector2.Dot(d, new Vector2(p.x, p.z)) - c * timeWater * speed);
        float a = steepness / k;

        return new Vector3(
            d.x * (a * Mathf.Cos(f)),
            a * Mathf.Sin(f),
            d.y * (a * Mathf.Cos(f))
        );
    }
}

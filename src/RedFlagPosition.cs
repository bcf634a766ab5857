/*
 * Computes the flag material's wave displacement on the CPU so callers can place things on the
 * animated surface, and plays a jump pulse on the material. Start reads the three wave vectors,
 * the height and the speed from the material once. FixedUpdate then refreshes the global
 * _TimeWater and the material's _TrampleHeight. CheckPosition sums the three waves at a point,
 * while GetBezierPoint snaps a position to the nearest point on the spline.
 */
using BezierSolution;
using UnityEngine;
using DG.Tweening;

public class RedFlagPosition : MonoBehaviour
{
    public Material flagMat;
    public Vector3 posLimiter;
    public BezierSpline bezier;
    public float trampleMult = 1;
    [HideInInspector] public bool isBeingUsed;
    [HideInInspector] public bool isOn = true;

    /// <summary>
    /// Each wave packs direction in x and y, steepness in z (scaled by _Height) and wavelength in
    /// w.
    /// </summary>
    Vector4 waveA, waveB, waveC;

    float height, speed, timeWater, trampleHeight;

    Transform playerTr;

    Sequence jumpTween;

    /// <summary>
    /// Returns only the wave offset at pos's XZ, not pos moved by that offset.
    /// </summary>
    public Vector3 CheckPosition(Vector3 pos)
    {
        Vector3 newPos = WaterConvert(pos);
        
        return newPos;
    }

    void OnEnable()
    {
	    PlayerMovementBall.OnJump += JumpEffect;
    }
    
    void OnDisable()
    {
	    PlayerMovementBall.OnJump -= JumpEffect;
    }
    
    void Start()
    {
        isBeingUsed = false;
        
        flagMat.SetFloat("_JumpLerp", 0);
        
        waveA = flagMat.GetVector("_WaveA");
        waveB = flagMat.GetVector("_WaveB");
        waveC = flagMat.GetVector("_WaveC");
        height = flagMat.GetFloat("_Height");
        speed = flagMat.GetFloat("_Speed");

        playerTr = PlayerManager.Instance.rb.transform;
    }

    void FixedUpdate()
    {
        timeWater = Shader.GetGlobalFloat("_TimeWater");
        trampleHeight = flagMat.GetFloat("_TrampleHeight");
    }

    Vector3 WaterConvert(Vector3 pos)
    {
        Vector3 newPos = Vector3.zero;
        
        newPos += GerstnerWave(waveA, pos);
        newPos += GerstnerWave(waveB, pos);
        newPos += GerstnerWave(waveC, pos);

        // The vertical sum is halved, then the trample height is added. For example, y 2 with
        // trampleHeight .4 and trampleMult 1 gives 1.4.
        return new Vector3(newPos.x, (newPos.y * 0.5f + (trampleHeight * trampleMult)), newPos.z);
    }
    
    Vector3 GerstnerWave(Vector4 wave, Vector3 p)
    {
        float steepness = wave.z * height;
        float wavelength = wave.w;
        // k is the wave number and c the phase speed for gravity 9.8. For example, wavelength 10
        // gives k of about 0.628 and c of about 3.95.
        float k = 2 * Mathf.PI / wavelength;
        float c = Mathf.Sqrt(9.8f/ k);
        Vector2 d = new Vector2(wave.x, wave.y).normalized;
        float f = k * (Vector2.Dot(d, new Vector2(p.x, p.z)) - c * timeWater * speed);
        // Dividing steepness by k makes the amplitude grow with wavelength, so longer waves rise
        // higher at the same steepness.
        float a = steepness /k;
			
        return new Vector3(
            d.x * (a * Mathf.Cos(f)),
            a * Mathf.Sin(f),
            d.y * (a * Mathf.Cos(f))
        );
    }

    public void JumpEffect()
    {
        // Jumps are ignored unless isBeingUsed has been set by other code; Start clears it.
        if(!isBeingUsed)
            return;
        
        // _JumpLerp rises from 0 to 1 over .15 s with an out-cubic ease, then falls linearly back
        // to 0 over .5 s.
        jumpTween = DOTween.Sequence();
        
        jumpTween.Append(
            DOTween.To(x => { flagMat.SetFloat("_JumpLerp", x); }, 0, 1, 0.15f).SetEase(Ease.OutCubic));
        
        jumpTween.Append(DOTween.To(x => { flagMat.SetFloat("_JumpLerp", x); }, 1, 0, 0.5f).SetEase(Ease.Linear));
    }

    public Vector3 GetBezierPoint(Vector3 playerPos)
    {
        float closerPointT = 0f;
        // t comes back through the out parameter, and GetPoint turns it into a world position on
        // the spline.
        bezier.FindNearestPointTo(playerPos, out closerPointT);

        Vector3 closerWorldPos = bezier.GetPoint(closerPointT);

        return closerWorldPos;
    }
}

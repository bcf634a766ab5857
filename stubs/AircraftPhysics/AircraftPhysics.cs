// Stand-in for the aircraft physics package (not here): each AeroSurface's lift and drag from the
// air's velocity at the surface, its angle of attack and flap angle, summed as the game's BiVector3
// (force, torque about the centre of mass) and applied to the Rigidbody each fixed step, plus thrust
// along the aircraft's forward times the thrust percent. Flap angles are in radians (±50° at most).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ControlInputType { Pitch, Yaw, Roll, Flap }

[Serializable]
public partial class AeroSurfaceConfig
{
    public float liftSlope = 6.28f;          // per radian, for an infinite wing
    public float skinFriction = 0.02f;
    public float zeroLiftAoA = 0f;           // degrees
    public float stallAngleHigh = 15f;       // degrees
    public float stallAngleLow = -15f;       // degrees
    public float chord = 1f;
    public float flapFraction = 0f;          // share of the chord that moves
    public float span = 1f;
    public bool autoAspectRatio = true;      // span / chord
    public float aspectRatio = 2f;
}

public partial class AeroSurface : MonoBehaviour
{
    const float MaxFlapAngle = 50f * Mathf.Deg2Rad, StallBlend = 10f * Mathf.Deg2Rad;

    public AeroSurfaceConfig Config = new AeroSurfaceConfig();
    public bool IsControlSurface;
    public ControlInputType InputType;
    public float InputMultiplyer = 1f;
    public float liftModifier = 1f;
    public float dragModifier = 1f;

    public float FlapAngle { get; private set; }

    public void SetFlapAngle(float angle) => FlapAngle = Mathf.Clamp(angle, -MaxFlapAngle, MaxFlapAngle);

    /// <summary>Force and torque (about a point at -relativePosition) from the air's velocity at the surface.</summary>
    public BiVector3 CalculateForces(Vector3 airVelocity, float airDensity, Vector3 relativePosition)
    {
        Vector3 local = transform.InverseTransformDirection(airVelocity);
        local.x = 0f;
        float speed = local.magnitude;
        if (speed < 1e-4f || Config == null) return new BiVector3(Vector3.zero, Vector3.zero);

        float aspect = Config.autoAspectRatio ? Config.span / Mathf.Max(Config.chord, 1e-4f) : Config.aspectRatio;
        aspect = Mathf.Max(aspect, 0.1f);
        float slope = Config.liftSlope / (1f + Config.liftSlope / (Mathf.PI * aspect));
        float theta = Mathf.Acos(Mathf.Clamp(2f * Config.flapFraction - 1f, -1f, 1f));
        float flapEffect = 1f - (theta - Mathf.Sin(theta)) / Mathf.PI;
        float zeroLift = Config.zeroLiftAoA * Mathf.Deg2Rad - flapEffect * FlapAngle;
        float stallHigh = Config.stallAngleHigh * Mathf.Deg2Rad, stallLow = Config.stallAngleLow * Mathf.Deg2Rad;

        float aoa = Mathf.Atan2(local.y, -local.z);
        float lift, stalled = 0f;
        if (aoa > stallHigh || aoa < stallLow)
        {
            float edge = aoa > stallHigh ? stallHigh : stallLow;
            stalled = Mathf.Clamp01(Mathf.Abs(aoa - edge) / StallBlend);
            lift = Mathf.Lerp(slope * (edge - zeroLift), Mathf.Sin(2f * aoa), stalled);
        }
        else lift = slope * (aoa - zeroLift);
        float sinAoa = Mathf.Sin(aoa);
        float drag = Config.skinFriction + lift * lift / (Mathf.PI * aspect) + stalled * 2f * sinAoa * sinAoa;

        Vector3 dragDir = transform.TransformDirection(local / speed);
        Vector3 liftDir = Vector3.Cross(transform.right, dragDir);
        float pressureArea = 0.5f * airDensity * speed * speed * Config.chord * Config.span;
        Vector3 force = liftDir * (lift * pressureArea * liftModifier) + dragDir * (drag * pressureArea * dragModifier);
        return new BiVector3(force, Vector3.Cross(relativePosition, force));
    }
}

public partial class AircraftPhysics : MonoBehaviour
{
    public float thrust = 10f;
    public float airDensity = 1.2f;
    public List<AeroSurface> aerodynamicSurfaces = new List<AeroSurface>();

    float thrustPercent;
    Rigidbody rb;

    public void SetThrustPercent(float percent) => thrustPercent = percent;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        if (aerodynamicSurfaces.Count == 0) aerodynamicSurfaces.AddRange(GetComponentsInChildren<AeroSurface>());
    }

    void FixedUpdate()
    {
        if (rb == null) return;
        Vector3 centre = rb.worldCenterOfMass;
        var sum = new BiVector3(Vector3.zero, Vector3.zero);
        foreach (AeroSurface surface in aerodynamicSurfaces)
        {
            if (surface == null || !surface.isActiveAndEnabled) continue;
            Vector3 at = surface.transform.position;
            sum += surface.CalculateForces(-rb.GetPointVelocity(at), airDensity, at - centre);
        }
        rb.AddForce(sum.p);
        rb.AddTorque(sum.q);
        rb.AddForce(transform.forward * (thrust * thrustPercent));
    }
}

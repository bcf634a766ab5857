using System;
using System.Collections.Generic;
using BezierSolution;
using Cinemachine;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Reads input each physics step and drives the glider's Rigidbody, the tilt of its visual model,
/// its shaders and its speed trails.
/// </summary>
public class PlayerMovementPlane : MonoBehaviour
{
    public GameObject aeroGO;
    private InputManager inputManager;

    public AircraftPhysics aircraftPhysics;

    public Rigidbody rb;
    public ParticleTrailSpeed ptsSpeed;
    public ParticleSystem boostPs;
    public DivingTransform dT;
    public DivingTransform dTLift;

    private Vector3 rotVec;
    private float Xaxis;
    private float Yaxis;

    private float randomYValue;
    private float randomXValue;

    private float ControllerToMouseSpeed;
    public float torqueMultiplier = 2f;
    public float controllerSpeed = 1f;
    public float mouseSpeed = 0.33f;
    public float additionalKeyboardSpeed = 2f;

    private Quaternion rotMem = Quaternion.identity;

    [HideInInspector] public List<BezierSpline> windTunnels = new List<BezierSpline>();

    public MiniBoostManager miniBoost;

    public CinemachineFreeLook VcamDefault;
    public CinemachineVirtualCamera VcamDive;

    public AeroSurface TailV;
    private CameraManager camMain;

    public float shaderScroll;

    Tween reloadBoostTween;
    Tween boostTween;
    Tween limiterTween;

    [Tooltip("Pitch, Yaw, Roll")]
    public Vector3 turnTorque = new Vector3(90F, 25F, 45F);
    [HideInInspector] public bool lockedPowers;
    [HideInInspector] public bool isBeingCrashed;

    public float Altitude { get; private set; }
    public float Throttle { get; private set; }
    public bool AirBrakes { get; private set; }
    public float ForwardSpeed { get; private set; }
    public float RollAngle { get; private set; }
    public float PitchAngle { get; private set; }
    public float RollInput { get; private set; }
    public float PitchInput { get; private set; }
    public float YawInput { get; private set; }
    public float ThrottleInput { get; private set; }	

    public Material additionalPlaneMat;

    public Transform casualTarget;
    public Transform fakePlane;

    private float m_OriginalDrag;                       // The drag when the scene starts.
    private float m_OriginalAngularDrag;                // The angular drag when the scene starts.
    private float m_AeroFactor;                         // Is used to increase the effect of control input at high speed.
    private float m_BankedTurnAmount;                   // Used for adding coupled yaw when rolling.
    private Rigidbody m_Rigidbody;
    //Wings
    public List<AeroSurface> ASs;

    // Aerodynamic values
    private float m_Lift = 0.01f;                   // How much lift the wings generate when the plane is moving.
    private float m_ZeroLiftSpeed = 3000f;            // The speed at which lift is no longer applied.
    private float m_RollEffect = 1f;                // The strength of effect for roll input.
    private float m_PitchEffect = 0.95f;                // The strength of effect for pitch input.
    private float m_YawEffect = 0.26f;                  // The strength of effect for yaw input.
    private float m_BankedTurnEffect = 0.5f;            // The amount of turn from doing a banked turn.
    private float m_AerodynamicEffect = 0.1f;           // How much aerodynamics affect the speed of the aircraft.
    private float m_AutoTurnPitch = 0.5f;               // The amount of pitch the aeroplane tends to level out during a banked turn.
    private float m_AutoRollLevel = 0.2f;               // How much the aeroplane tends to level out when it is moving forward.
    private float m_AutoPitchLevel = 0.2f;              // How much the aeroplane tends to level out when it is moving forward.
    private float m_AirBrakesEffect = 3f;               // How much the air brakes effect the drag.
    private float m_ThrottleChangeSpeed = 0.3f;         // The speed with which the throttle level changes.
    private float m_DragIncreaseFactor = 0.001f;        // how much drag should increase with speed.


	//This is added to fix bugs caused by plane flipping
	private float timeSinceTransformed = 0f;

	public PlaneControlType currentPlaneControlType = PlaneControlType.Controller;

	private void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();

        // Store original drag settings, these are modified during flight.
        m_OriginalDrag = m_Rigidbody.drag;
        m_OriginalAngularDrag = m_Rigidbody.angularDrag;

        isBeingCrashed = false;
    }

    private void OnDisable()
	{
        // Resetting here restarts the two-second flip guard the next time the plane is enabled.
        timeSinceTransformed = 0f;
	}

	private void FixedUpdate() {

		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
		timeSinceTransformed += Time.deltaTime;

        // Move still runs with zero inputs so that gravity, drag and levelling continue. Boost is
        // skipped.
        if (GameState.Instance.currentState == GameState.gameState.CantPause) {
            Move(0, 0, 0, 0, false);
            return;
        }
        CheckPlaneControlType();
        if (currentPlaneControlType == PlaneControlType.Controller) {
            float inputMovement = InputManager.Instance.GetVerticalMovement();
            // The deadzone sets input to exactly zero, which AutoLevel needs before it takes over
            // pitch.
            if (inputMovement > -0.1f && inputMovement < 0.1f) {
                inputMovement = 0f;
            }

            // For two seconds after enabling, a PitchAngle below -0.2 rad limits pitch input. An
            // input under 0.15 adds 2 s and ends the window at once.
            if (timeSinceTransformed < 2f && PitchAngle < -0.2f) {
                if (inputMovement < 0.15f) {
                    timeSinceTransformed += 2f;
                }
                // While the flip guard is active, pitch input is capped at timeSinceTransformed
                // minus 1, clamped to 0..1. At 0.4 s an input of 0.8 becomes 0, at 1.5 s it
                // becomes 0.5. Negative input passes through unchanged.
                inputMovement = Mathf.Min(Mathf.Clamp01(0 + (timeSinceTransformed - 1f)), inputMovement);
			}



            if (InputManager.Instance.planeYInvertOption) {
                inputMovement = -inputMovement;
            }
            // Asymmetric gain: 1 becomes 4 and -1 becomes -2 before ClampInputs limits it to ±20.
            if (inputMovement > 0) {
                inputMovement *= 4f;
            }
            if (inputMovement < 0) {
                inputMovement *= 2f;
            }
            // Squaring with the sign kept gives fine control near the centre. An input of 0.5
            // gives -0.25, which is -3.5 after ×14.
            float yawInput = -Mathf.Pow(InputManager.Instance.GetHorizontalMovement(), 2f) * (Mathf.Sign(InputManager.Instance.GetHorizontalMovement()));
            Move(0f, (inputMovement) * 1f, yawInput * 14f, 0f, false);
        } else if (currentPlaneControlType == PlaneControlType.MouseCasual) {
            float inputMovement = InputManager.Instance.GetVerticalMouseMovement();
            if (InputManager.Instance.planeYInvertOption) {
                inputMovement = -inputMovement;
            }
            Move(0, inputMovement * 2, -InputManager.Instance.GetHorizontalMouseMovement() * 10, 0f, false);
        }

        Boost();
    }


    private void LateUpdate()
    {
        ChangePlaneShapeKeys();
    }

    /// <summary>
    /// Order matters: inputs are clamped before AutoLevel tests them for zero, and the angles exist
    /// before AutoLevel reads them. CaluclateAerodynamicEffect sets m_AeroFactor before
    /// CalculateLinearForces uses it for lift.
    /// </summary>
    public void Move(float rollInput, float pitchInput, float yawInput, float throttleInput, bool airBrakes)
    {
        RollInput = rollInput;
        PitchInput = pitchInput;
        YawInput = yawInput;
        ThrottleInput = throttleInput;
        AirBrakes = airBrakes;

        AddCustomGravity();
        ClampInputs();
        CalculateRollAndPitchAngles();
        AutoLevel();
        CalculateForwardSpeed();
        CalculateDrag();
        CaluclateAerodynamicEffect();
        CalculateLinearForces();
        CalculateTorque();
        GravityTorque();
        CalculateAltitude();
        ChangePlaneVisualShader();
        SpeedTrailManager();
    }

    void CheckValues()
	{
        Debug.LogError(UpgradeManager.Instance.planeDistanceUpgradeMult);
	}

    void CheckPlaneControlType() {
        if (InputManager.Instance.isMouse) {
            currentPlaneControlType = PlaneControlType.MouseCasual;
            return;
        }
        currentPlaneControlType = PlaneControlType.Controller;
    }

    public void AddStartingForce()
    {
        // Zero velocity normalizes to zero, so no force is added.
        rb.AddForce(rb.velocity.normalized * 20, ForceMode.VelocityChange);
    }


    void AddCustomGravity()
    {
        // Lerp clamps the upgrade multiplier to 0..1, so this acceleration runs from 8 to 21.6. At
        // 0.5 it is 14.8.
        rb.AddForce(Vector3.down * 8f * Mathf.Lerp(1f ,2.7f, UpgradeManager.Instance.planeWeightUpgradeMult), ForceMode.Acceleration);
    }

    void ClampInputs()
    {
        RollInput = Mathf.Clamp(RollInput, -180, 180);
        // Pitch is clamped to ±20 and its sign flipped here, so everything after this sees the
        // negated value. Negated zero still equals 0f for AutoLevel.
        PitchInput = -Mathf.Clamp(PitchInput, -20, 20);
        YawInput = Mathf.Clamp(YawInput, -20, 20);
        ThrottleInput = Mathf.Clamp(ThrottleInput, -1, 1);
    }

    void CalculateRollAndPitchAngles()
    {
        // Calculate Pitch angle
        Vector3 flatForward = transform.forward;
        flatForward.y = 0;

        // Pointing straight up or down leaves no horizontal heading, and the angles then keep
        // their previous values.
        if (flatForward.sqrMagnitude > 0)
        {
            flatForward.Normalize();
            Vector3 localFlatForward = transform.InverseTransformDirection(flatForward);
            PitchAngle = Mathf.Atan2(localFlatForward.y, localFlatForward.z);

            if (PitchAngle > 0.001f)
			{
                // Extra forward acceleration is applied only while PitchAngle is positive,
                // saturating at 1 rad. At 0.5 rad it is 17.5 × 0.5 × 0.5 = 4.375.
                rb.AddForce(transform.forward * Mathf.Lerp(0, 17.5f, PitchAngle) * Mathf.Lerp(0.5f, 0.5f, UpgradeManager.Instance.planeDistanceUpgradeMult), ForceMode.Acceleration);
            }

            // Calculate Roll angle
            Vector3 flatRight = Vector3.Cross(Vector3.up, flatForward);
            Vector3 localFlatRight = transform.InverseTransformDirection(flatRight);
            RollAngle = Mathf.Atan2(localFlatRight.y, localFlatRight.x);
        }
    }

    void AutoLevel()
    {
        // The banked turn amount (between -1 and 1) is the sine of the roll angle.
        // This is an amount applied to elevator input if the user is only using the banking controls,
        // because most people will expect the plane to automatically pitch in a banked turn, even though
        // technically it is not
        m_BankedTurnAmount = Mathf.Sin(RollAngle);

        // Auto level roll.
        if (RollInput == 0f)
        {
            // This runs only when the caller gave exactly zero roll, and it steers roll back
            // towards level.
            RollInput = -RollAngle * m_AutoRollLevel * 3;
        }

        // Auto level pitch.
        if (PitchInput == 0f)
        {
            PitchInput = -PitchAngle * m_AutoPitchLevel;

            // Add some pitch input if the turning circle is banked
            PitchInput -= (Mathf.Abs(m_BankedTurnAmount * m_BankedTurnAmount * m_AutoTurnPitch * 3));
        }
    }

    void CalculateForwardSpeed()
    {
        // Forward speed is the speed in the planes's forward direction (not the same as its velocity, eg if falling in a stall)
        Vector3 localVelocity = transform.InverseTransformDirection(m_Rigidbody.velocity);
        ForwardSpeed = Mathf.Max(0, localVelocity.z);
    }

    void CalculateDrag()
    {
        // Increase the drag based on speed, since a constant drag doesn't seem "Real" (tm) enough
        float extraDrag = m_Rigidbody.velocity.magnitude * 0.3f * m_DragIncreaseFactor * Mathf.Lerp(1f, 1f, UpgradeManager.Instance.planeSpeedUpgradeMult);

        // Air brakes work by directly modifying drag. This part is actually pretty realistic
        m_Rigidbody.drag = ((AirBrakes ? (m_OriginalDrag + extraDrag) * m_AirBrakesEffect : m_OriginalDrag + extraDrag) + Mathf.Lerp(0.04f, 0f, UpgradeManager.Instance.planeSpeedUpgradeMult)) * Mathf.Lerp(1f, 1f, UpgradeManager.Instance.planeSpeedUpgradeMult);

        // Forward speed affects angular drag - at high forward speed, it becomes harder for the plane to turn
		if (!isBeingCrashed)
		{
            m_Rigidbody.angularDrag = m_OriginalAngularDrag * ForwardSpeed;
        }
    }


    /// <summary>
    /// With zero velocity this step is skipped, and m_AeroFactor keeps its last value for lift.
    /// </summary>
    void CaluclateAerodynamicEffect()
    {
        // "Aerodynamic" calculations. This is a very simple approximation of the effect that a plane
        // will naturally try to align itself in the direction that it is facing when moving at speed.
        // Without this, the plane would behave a bit like the asteroids spaceship!
        if (m_Rigidbody.velocity.magnitude > 0)
        {
            // compare the direction we're pointing with the direction we're moving:
            m_AeroFactor = Vector3.Dot(transform.forward, m_Rigidbody.velocity.normalized);
            // multipled by itself results in a desirable rolloff curve of the effect
            m_AeroFactor *= m_AeroFactor;

            // Finally we calculate a new velocity by bending the current velocity direction towards
            // the the direction the plane is facing, by an amount based on this aeroFactor
            var newVelocity = Vector3.Lerp(m_Rigidbody.velocity, transform.forward * ForwardSpeed,
                                           m_AeroFactor* ForwardSpeed* m_AerodynamicEffect* Time.deltaTime * Mathf.Lerp(3.1f, 3.1f, UpgradeManager.Instance.planeSpeedUpgradeMult));
            // m_AeroFactor is the squared cosine between heading and motion, so purely sideways
            // motion is not bent. The Lerp t saturates at 1. Aligned at ForwardSpeed 30 with a
            // 0.02 step it is 0.186.
            m_Rigidbody.velocity = newVelocity;
        }
    }


    void CalculateLinearForces()
    {
        Vector3 forces = Vector3.zero;

        // The direction that the lift force is applied is at right angles to the plane's velocity (usually
        // the same as it's up direction, but not when stalling or flying at low speed or upside-down):
        Vector3 liftDirection = Vector3.Cross(m_Rigidbody.velocity, transform.right).normalized;

        // The amount of lift drops off as the plane increases speed - in reality this occurs as the pilot retrims the aircraft
        // to wings level in cruise flight. It's very noticeable if you are damaged and can no longer fly fast, because the plane
        // generates a lot of associated lift, causing it to climb.
        float zeroLiftFactor = Mathf.InverseLerp(m_ZeroLiftSpeed, 0, ForwardSpeed);

        // Calculate and add the lift power (in the lift direction)
        float liftPower = (ForwardSpeed) * (ForwardSpeed) * m_Lift * zeroLiftFactor * m_AeroFactor;
        // At ForwardSpeed 30 aligned, liftPower ≈ 30² × 0.01 × 0.99 × 1 ≈ 8.9. The lift direction
        // is zero when velocity is zero or parallel to transform.right.
        forces += liftPower * liftDirection;

        m_Rigidbody.AddForce(forces * 15 * Mathf.Lerp(0.8f, 0.8f, UpgradeManager.Instance.planeDistanceUpgradeMult));
    }


    void CalculateTorque()
    {
        Vector3 torque = Vector3.zero;

        // Pitch
        torque += PitchInput * m_PitchEffect * transform.right;

        // Yaw
        torque += YawInput * m_YawEffect * Vector3.up;

        // Roll
        torque += -RollInput * m_RollEffect * transform.forward;
        // This is a world-space z torque, a quarter of the yaw input and opposite to it. AddTorque
        // takes world axes.
        Vector3 throttleTorque = new Vector3(0, 0, -YawInput) * 0.25f;

        float horizontal = Mathf.Clamp((InputManager.Instance.GetHorizontalMovement() + InputManager.Instance.GetHorizontalMouseMovement()), -1f, 1f);

        // The fakePlane bank is visual only: horizontal -1 gives +45° roll, +1 gives -45° and 0 is
        // level. Slerp eases towards it at 5 × deltaTime per step.
        Quaternion toRotateTo = Quaternion.Lerp(Quaternion.Euler(0, -180f, -45f), Quaternion.Euler(0, -180f, 45f), (((-horizontal + 1) / (2))));
        Quaternion toRotateFrom = fakePlane.transform.localRotation;
        toRotateFrom = Quaternion.Slerp(toRotateFrom, toRotateTo, Time.deltaTime * 5);
        fakePlane.transform.localRotation = toRotateFrom;

		// While isBeingCrashed, angular drag and control torque are left untouched.
		if (!isBeingCrashed)
		{
            m_Rigidbody.angularDrag = 5;
            m_Rigidbody.AddTorque(torque * 5 + throttleTorque);
        }
    }

    void GravityTorque()
    {
        Vector3 torque = Vector3.zero;
        Vector3 velocityDir = m_Rigidbody.velocity;
        // Horizontal speed is approximated by |x| + |z|, ignoring vertical velocity, and reads
        // higher than the true magnitude on diagonals.
        float velocityMagnitude = Mathf.Abs(velocityDir.x) + Mathf.Abs(velocityDir.z);

        // Lerp clamps t, so multiplier runs from 2 to 0.2 as PitchAngle goes from 0.25 to 1.25
        // rad. Speed 45 with PitchAngle 0.75 gives multiplierUpwards 0.5, multiplier 1.1 and
        // pitchUpwards about 2.0.
        float multiplier = Mathf.Lerp(2f, 0.2f, (PitchAngle - 0.25f));
        float multiplierUpwards = Mathf.Clamp((velocityMagnitude - 30f) / 30f, 0f, 10f);
        float pitchUpwards = Mathf.Lerp(4.5f, 0f, multiplierUpwards * multiplier);

        // pitchDownwards starts above speed 70 and reaches -4 at 150 once PitchAngle is 0.75 or
        // more. Speed 110 with PitchAngle 0.25 gives -1.
        float multiplierDownwards = Mathf.Lerp(0f, 1f, (PitchAngle + 0.25f));
        float multiplierDownwards2 = Mathf.Clamp((velocityMagnitude - 70f) / 80f, 0f, 1f);
        float pitchDownwards = Mathf.Lerp(0f, -4f, multiplierDownwards2 * multiplierDownwards);

        torque += (pitchUpwards + pitchDownwards) * transform.right;

        m_Rigidbody.AddTorque(torque);
    }


    void CalculateAltitude()
    {
        // The ray starts 10 units below the plane, so hits within that range are skipped, and the
        // 10 is added back. With no hit, world y is used.
        Ray ray = new Ray(
            transform.position - Vector3.up * (10),
            -Vector3.up);
        RaycastHit hit;
        Altitude = Physics.Raycast(ray, out hit)
                            ? (hit.distance) + (10)
                            : transform.position.y;
    }


    void ChangePlaneVisualShader()
	{
        // Lerp clamps t, so the scroll gains at most 0.3 per step. At speed 40 with a 0.02 step it
        // gains 0.18.
        shaderScroll += Mathf.Lerp(0, 0.3f, (rb.velocity.magnitude / 80) * Time.deltaTime * 60);
        // sharedMaterial changes the material asset used by every renderer that shares it.
        PlayerManager.Instance.mRPlane.sharedMaterial.SetFloat("_DisplacementSpeed", shaderScroll);
        PlayerManager.Instance.mRPlane.sharedMaterial.SetFloat("_DisplacementLerp", Mathf.Lerp(0, 1f, (rb.velocity.magnitude / 80f)) * Time.deltaTime * 60);
        additionalPlaneMat.SetFloat("_DisplacementSpeed", shaderScroll);
        additionalPlaneMat.SetFloat("_DisplacementLerp", Mathf.Lerp(0, 1f, (rb.velocity.magnitude / 80f)) * Time.deltaTime * 60);
    }

    void ChangePlaneShapeKeys()
	{
        // Inputs range up to ±20 but the shape keys take ±1, so they saturate at modest input.
        // This runs in LateUpdate using values from the latest physics step.
        PaperShapeKey.Instance.TurnMovement(new Vector2(Mathf.Clamp(-YawInput, -1, 1), Mathf.Clamp(PitchInput, -1, 1) * 0.75f));
        PaperShapeKey.Instance.PitchState(PitchAngle);
	}

    void SpeedTrailManager()
    {
        if (rb.velocity.magnitude > 25f)
        {
            ptsSpeed.ActivatePs();
        }
        else
        {
            ptsSpeed.DeActivatePs();
        }
    }

	void Boost() {
        if (!InputManager.Instance.GetJumpDown()) {
            return;
        }
        miniBoost.UseBoost();
	}

	public void ApplyLaunchForce(float x) {
        // The first impulse fades out by x = 0.5 and the second by x = 1. At x = 0.25 they are
        // scaled by 0.5 and 0.75.
        rb.AddForce((Vector3.up * 0.5f + rb.transform.forward) * 0.25f * Mathf.Clamp01(1f - x * 2), ForceMode.VelocityChange);
        rb.AddForce(((rb.transform.forward.normalized * 2f) + Vector3.up * 0.45f) * 0.95f * Mathf.Clamp01(1f - x), ForceMode.VelocityChange);

    }

    public enum PlaneControlType {
        Controller,
        MouseCasual
    }

}

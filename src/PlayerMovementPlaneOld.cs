/*
 * Flies a Rigidbody plane on each physics step while the shared player state is Plane. It turns
 * input into torque and adds speed-dependent forces, and it drives camera shake, a scrolling
 * shader and speed particles from the current speed. In casual mouse mode three PID controllers
 * steer toward a point ahead of the camera and apply their torque directly; otherwise mouse, stick
 * and key input becomes rotVec, which PlaneRotation applies last. Gliding and Diving run set-up
 * once on press and clean-up once on release. A dive banks YPotential, which after release is paid
 * out as thrust while LiftAfterDive reshapes pitch. Nearby wind tunnel splines pull the plane
 * along their tangent, and a short stretch of collider contact turns the player into a ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using DG.Tweening;
using BezierSolution;

public class PlayerMovementPlaneOld : MonoBehaviour
{
    public float torqueMultiplier = 2.0f;
    /// <summary>
    /// controllerSpeed and mouseSpeed are blended by ControllerToMouseSpeed (0 for controller, 1
    /// for mouse). additionalKeyboardSpeed is blended the same way into the input multiplier.
    /// </summary>
    public float controllerSpeed = 1f;
    public float mouseSpeed = 0.33f;
    public float additionalKeyboardSpeed = 2;

    /// <summary>
    /// Set on the first dive step; YPotential is twice the straight-line distance from here.
    /// </summary>
    private Vector3 startDivingPosition = Vector3.zero;

    private InputManager inputManager;
    public AircraftPhysics aircraftPhysics;
    public Rigidbody rb;

    public ParticleTrailSpeed ptsSpeed;
    public DivingTransform dT;
    public DivingTransform dTLift;
    /// <summary>
    /// True while the power is idle, so the press set-up and the release clean-up each run once per
    /// press.
    /// </summary>
    bool DiveReset = true;
    bool GlideReset = true;
    Quaternion rotMem = Quaternion.identity;
    Vector3 rotVec;
    /// <summary>
    /// Scaled input kept between steps so LiftAfterDive can blend its pitch toward Yaxis.
    /// </summary>
    float Xaxis, Yaxis;
    /// <summary>
    /// Random-walk values kept in [-1, 1] by AddRandomForces.
    /// </summary>
    float randomYValue, randomXValue;
    float ControllerToMouseSpeed;
    [HideInInspector] public List<BezierSpline> windTunnels = new List<BezierSpline>();
    float distanceToRed = 100;
    /// <summary>
    /// A latch: it becomes false when the nose strays more than 35° from the velocity at speed, and
    /// it stays false until the angle drops under 10°.
    /// </summary>
    bool isFacingGood = true;

    /// <summary>
    /// Dive charge. 0 means none, the first dive step sets 0.1, and from 0.5 upward it is being
    /// paid out as thrust after release.
    /// </summary>
    float YPotential;
    [HideInInspector] public bool lockedPowers;
    /// <summary>
    /// Each is false for 0.25 s after its power is released, which blocks an immediate re-trigger.
    /// </summary>
    bool reloadDive = true;
    bool reloadGlide = true;

    public CinemachineFreeLook VcamDefault;
    public CinemachineVirtualCamera VcamDive;
    public AeroSurface TailV;
    /// <summary>
    /// diveLerp reaches 1 in 0.5 s while diving and is reused after release as a 0 to 4 counter in
    /// LiftAfterDive. boostDiveLerp ramps dive thrust over 3 s.
    /// </summary>
    float diveLerp, boostDiveLerp;
    /// <summary>
    /// Time.timeScale reached while gliding.
    /// </summary>
    float slowDownValue = 0.65f;

    CameraManager camMain;
    float redBoost;

    float rVelocity;
    public Material planeMat;
    public float shaderScroll;

    Tween reloadBoostTween, boostTween, limiterTween;
    int colCount = 0;
    public Transform casualTarget;
    /// <summary>
    /// Collision meter that rises during contact and decays otherwise; at 1 the player becomes a
    /// ball.
    /// </summary>
    float lerpCol = 0;
    /// <summary>
    /// Tweened from 2 to 0 by BlockVerticalInput to cap upward yInput.
    /// </summary>
    float verticalLimiter;

    //Pid's controllers
    [Tooltip("Pitch, Yaw, Roll")] public Vector3 turnTorque = new Vector3(90, 25, 45);
    /// <summary>
    /// Used only in the casual mouse branch of FixedUpdate.
    /// </summary>
    PIDControllerOld yawController = new PIDControllerOld(1.0f, 0.02f, 0.01f);
    PIDControllerOld pitchController = new PIDControllerOld(1.0f, 0.02f, 0.01f);
    PIDControllerOld rollController = new PIDControllerOld(1.0f, 0.1f, 0.05f);

    /// <summary>
    /// Set to -2 in Ball and raised by 1/6 per second in Plane, up to 1. Mathf.Lerp clamps negative
    /// t to 0, so from -2 the casual branch keeps full pitch authority for 12 s before blending in
    /// its speed limit over 6 more seconds.
    /// </summary>
    float stateChangeLerp = -1;

    Tween slowTween;

    /// <summary>
    /// Aero surfaces whose span shrinks with speed.
    /// </summary>
    public List<AeroSurface> ASs;
    void Start()
    {
        // FixedUpdate dereferences inputManager and camMain, so these singletons must exist by
        // Start.
        inputManager = InputManager.Instance;
        camMain = CameraManager.Instance;
        lockedPowers = false;
    }

    private void OnDisable()
    {
        ptsSpeed.DeActivatePs();
        // SetCameraShake dereferences VcamDefault, so it only runs when the camera is assigned.
        if (VcamDefault != null)
        {
            SetCameraShake(0);
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (PlayerState.Instance.currentState == PlayerState.playerTransformationState.Plane)
        {
            // Runs every physics step of contact. Adding 15 per second against the 1 per second
            // decay in FixedUpdate fills the meter after about 0.07 s of continuous contact.
            lerpCol += Time.deltaTime * 15;
        }
    }

    void FixedUpdate()
    {
        if (PlayerState.Instance.currentState == PlayerState.playerTransformationState.Plane)
        {
            stateChangeLerp = Mathf.Min(1, stateChangeLerp + (Time.deltaTime / 6));
        }
        else if (PlayerState.Instance.currentState == PlayerState.playerTransformationState.Ball)
        {
            stateChangeLerp = -2;
        }
        if (PlayerState.Instance.currentState == PlayerState.playerTransformationState.Plane)
        {
            // Resetting the meter right after the switch stops it from firing again on the next
            // contact step.
            if (lerpCol >= 1)
            {
                PlayerManager.Instance.TransformToBall();
                lerpCol = 0;
                colCount = 0;
            }
            else
            {
                lerpCol = Mathf.Clamp01(lerpCol - Time.deltaTime);
            }
            // Extra downward acceleration of 6 at 30 m/s or less, rising to 9 at 110 m/s or more.
            // Lerp clamps t, so slower or faster speeds stay at the ends.
            rb.AddForce(Vector3.down * Mathf.Lerp(6, 9, (rb.velocity.magnitude - 30) / 80), ForceMode.Acceleration);
            rVelocity = rb.velocity.magnitude;

            // With a mouse, speed is mouseSpeed and multipli is additionalKeyboardSpeed; with a
            // controller they are controllerSpeed and 1.
            float speed = Mathf.Lerp(controllerSpeed, mouseSpeed, ControllerToMouseSpeed);
            float multipli = Mathf.Lerp(1, additionalKeyboardSpeed, ControllerToMouseSpeed);
            float extraSpeed = 1;
            // Input authority grows with speed: 0.4 at 5 m/s or less and 1 at 55 m/s or more. At
            // 30 m/s, t is 0.5, which gives 0.7.
            float speedAffectOnEffectivity = Mathf.Lerp(0.4f, 1, (rVelocity - 5) / 50);
            // During free look only the multipli term of the input remains.
            if (inputManager.GetFreeLook())
            {
                extraSpeed = 0;
            }
            // Apply rotation left right and up down to the plane
            float xInput = 0;
            float yInput = 0;
            if (inputManager.isCasual && inputManager.isMouse)
            {
                float yawSpeedMod = 0;
                float pitchSpeedMod = 0;
                float rollSpeedMod = 0;
                float yaw = yawSpeedMod;
                float pitch = pitchSpeedMod;
                float roll = rollSpeedMod;

                // Steers toward a point 10 units along the camera's forward direction, expressed
                // as a unit direction in the plane's local space.
                var flyTarget = rb.transform.transform.position + camMain.transform.forward * 10;

                Vector3 localFlyTarget = transform.InverseTransformPoint(flyTarget).normalized * 1;

                // 0 at 15 m/s or less and 1 at 20 m/s or more. At 17.5 m/s the value is 0.5, which
                // halves the vertical target and adds a downward acceleration of 12.5.
                float lerpSpeed = Mathf.Lerp(0, 1, (rb.velocity.magnitude - 15) / 5);



                // While stateChangeLerp is 0 or less this yields 1: full vertical steering and no
                // added sink.
                lerpSpeed = Mathf.Lerp(1, lerpSpeed, stateChangeLerp);
                localFlyTarget = new Vector3(localFlyTarget.x, Mathf.Lerp(0, localFlyTarget.y, lerpSpeed), localFlyTarget.z);

                rb.AddForce(Vector3.Lerp(-Vector3.up, Vector3.zero, lerpSpeed) * 25, ForceMode.Acceleration);

                yaw = yawController.Update(localFlyTarget.x, Time.deltaTime);

                pitch = -pitchController.Update(localFlyTarget.y, Time.deltaTime);

                roll = rollController.Update(localFlyTarget.x, Time.deltaTime);

                // Current bank is read from transform.right.y. The blend factor (angle − 4) / 5
                // has a floor of 0.25, so at 9° or more from the target the PID roll is used
                // fully.
                var currentRoll = transform.right.y;
                float angleToTargetRoll = Vector3.Angle(transform.forward, rb.transform.transform.position + camMain.transform.forward * 10 - transform.position);
                roll = Mathf.Lerp(currentRoll, roll, Mathf.Max(0.25f, (angleToTargetRoll - 4) / 5));

                // yInput stays 0 in this branch, so pitch keeps the PID value. Horizontal key
                // input adds 20 roll torque per unit and scales the PID roll by (1 − xInput²).
                xInput = Mathf.Clamp(inputManager.GetHorizontalMovement(), -20f, 20f);

                rb.AddRelativeTorque(new Vector3(turnTorque.x * pitch * (1 - yInput * yInput) + yInput * 20, turnTorque.y * yaw, -turnTorque.z * roll * (1 - xInput * xInput) + xInput * 20) * 1, ForceMode.Force);

                // casualTarget follows a point 3 units along the camera's forward direction.
                casualTarget.position = rb.transform.transform.position + camMain.transform.forward * 3;
            }
            else
            {
                if (inputManager.isMouse == true)
                {
                    // Mouse delta is weighted 0.8 horizontally and 0.7 vertically times the
                    // sensitivity option, stick or keys are weighted 0.5, and each sum is clamped
                    // to ±20.
                    xInput = Mathf.Clamp(inputManager.GetHorizontalMouseMovement() * 0.8f * inputManager.planeSensitivityOption +
                                        inputManager.GetHorizontalMovement() * 0.5f, -20f, 20f);
                    yInput = Mathf.Clamp(inputManager.GetVerticalMouseMovement() * 0.70f * inputManager.planeSensitivityOption +
                                        inputManager.GetVerticalMovement() * 0.5f, -20f, 20f);

                    yInput = -yInput;
                }
                else
                {
                    xInput = Mathf.Clamp(inputManager.GetHorizontalMouseMovement() * 0.8f * inputManager.planeSensitivityOption +
                                        inputManager.GetHorizontalMovement() * 0.5f, -20f, 20f);
                    yInput = Mathf.Clamp(inputManager.GetVerticalMouseMovement() * 0.70f * inputManager.planeSensitivityOption +
                                        inputManager.GetVerticalMovement() * 0.5f, -20f, 20f);

                    yInput = -yInput;
                }


                // After the negation above, this second negation runs unless invert is enabled, so
                // with invert off yInput has the sign of the raw vertical input.
                if (InputManager.Instance.planeYInvertOption == false)
                {
                    yInput = -yInput;
                }
            }
            // Lerp(1, 0, verticalLimiter) clamps t, so a limiter of 1 or more caps upward input at
            // 0.
            yInput = Mathf.Clamp(yInput, -20f, 20f * Mathf.Lerp(1, 0, verticalLimiter));
            // For a controller with no free look at 30 m/s, an xInput of 1 gives 1 × (1 + 1) × 0.7
            // × controllerSpeed, which is 1.4 at the default speed.
            Xaxis = ((xInput * multipli) + (xInput * extraSpeed)) * speedAffectOnEffectivity * speed;
            Yaxis = ((yInput * multipli) + (yInput * extraSpeed)) * speedAffectOnEffectivity * speed;
            // x is pitch torque. z is roll torque scaled by 0.35 and by a factor of 3.2 at rest
            // falling to 2 at 150 m/s or more.
            rotVec = new Vector3(Yaxis * torqueMultiplier * 1, 0, Xaxis * torqueMultiplier * 0.35f * Mathf.Lerp(2f, 3.2f, 1 - (rVelocity / 150f)));
            if (inputManager.GetRotationBoost())
            {
                rotVec *= 2.25f;
            }

            // Euler x below 180 means the nose is pitched down. Acceleration of 11.5 along the
            // velocity is scaled from 0.1 at level flight to 1 at a pitch of 60° or more.
            if (rb.rotation.eulerAngles.x < 180)
            {
                rb.AddForce(rb.velocity.normalized * 11.5f * Mathf.Lerp(0.1f, 1, Mathf.Clamp01((rb.rotation.eulerAngles.x) / 60)), ForceMode.Acceleration);
            }

            foreach (var item in ASs)
            {
                // Span goes from 1.01 at 40 m/s or less down to 0.4 at 140 m/s or more.
                item.Config.span = Mathf.Lerp(1.01f, 0.4f, (rb.velocity.magnitude - 40) / 100);
            }
            CheckFacingVelocity();
            ChangePlaneVisualShader();
            // Shake goes from 0 at 15 m/s or less up to 2 at 95 m/s or more.
            SetCameraShake(Mathf.Lerp(0, 2, Mathf.Max((rVelocity - 15), 0) / 80));
            AddRandomForces();
            RedBoost();

            if (rVelocity > 25)
            {
                ptsSpeed.ActivatePs();
            }
            else
            {
                ptsSpeed.DeActivatePs();
            }

            // Diving runs after Gliding and before PlaneRotation, so LiftAfterDive's change to
            // rotVec is applied in the same step.
            Gliding();
            Diving();

            // The casual branch has already applied its torque, so rotVec is applied only in the
            // other modes.
            if (!(inputManager.isCasual && inputManager.isMouse))
            {
                PlaneRotation();
            }
        }
    }

    void RunAutopilot(Vector3 flyTarget, out float yaw, out float pitch, out float roll)
    {
        Vector3 localFlyTarget = transform.InverseTransformPoint(flyTarget).normalized * 2;
        float distance = Vector3.Angle(transform.forward, flyTarget - transform.position);

        yaw = Mathf.Clamp(localFlyTarget.x, -1f, 1f);

        pitch = -Mathf.Clamp(localFlyTarget.y, -1f, 1f);

        float yawTarget = Mathf.Clamp(localFlyTarget.x, -1f, 1f);
        var currentRoll = transform.right.y;
        var rollTarget = yawTarget;
        var catchupSpeed = distance;
        roll = Mathf.Lerp(currentRoll, rollTarget, catchupSpeed);
    }

    (float, Vector3) CheckDistanceRedLine()
    {
        (float, Vector3) result = (10000, Vector3.zero);
        // Returns the distance and tangent at the nearest point on any spline whose transform lies
        // within 200 units. When no spline qualifies, it returns (10000, zero).
        if (windTunnels.Count > 0)
        {
            float closestRed = 10000;
            foreach (var item in windTunnels)
            {
                if (Vector3.Distance(item.transform.position, rb.position) < 200)
                {
                    var trackT = -1f;
                    // trackT receives the spline parameter of the nearest point, which is then
                    // used to read the tangent.
                    var targetRedPoint = item.FindNearestPointTo(rb.position, out trackT, 100f);

                    if (Vector3.Distance(rb.position, targetRedPoint) < closestRed)
                    {
                        distanceToRed = Vector3.Distance(rb.position, targetRedPoint);
                        closestRed = distanceToRed;
                        result = (closestRed, item.GetTangent(trackT));
                    }
                }
            }
            return result;
        }
        else
        {
            return result;
        }
    }

    // For smooth dive transition
    void DiveThePlane()
    {
        // Rotation eases 2.5% per step toward the diving rotation once diveLerp reaches 1, and
        // thrust ramps from 0 to 20 over 3 s. The tail values, mass and angular drag set here are
        // restored by DeDiveThePlane.
        diveLerp += Time.deltaTime / 0.5f;
        boostDiveLerp += Time.deltaTime / 3.0f;
        rb.rotation = Quaternion.Lerp(rb.rotation, dT.GetDivingRotation(), 0.025f * Mathf.Clamp01(diveLerp));
        aircraftPhysics.SetThrustPercent(Mathf.Lerp(0, 20, boostDiveLerp));
        TailV.dragModifier = 0.5f;
        TailV.liftModifier = 0.5f;
        rb.mass = 50f;
        rb.angularDrag = 5f;
    }
    // For smooth dive transition
    void DeDiveThePlane()
    {
        // Restores the non-dive tail, mass and drag values, then starts the 0.25 s cooldown that
        // blocks a new dive.
        dT.DumpMem();
        TailV.dragModifier = 1f;
        TailV.liftModifier = 1f;
        rb.mass = 10f;
        rb.angularDrag = 0f;
        StartCoroutine(WaitDive());
    }

    void LiftAfterDive()
    {
        if (diveLerp < 4)
        {
            // diveLerp was reset to 0 on release and reaches 4 after 1.8 s. Pitch blends from a
            // fixed pull toward the player's Yaxis. At diveLerp 2, Lerp(−0.325, Yaxis, 0.5) is
            // clamped to ±1 and then scaled by torqueMultiplier; roll in rotVec.z is kept.
            diveLerp += (Time.deltaTime / 0.45f);
            rotVec = new Vector3(Mathf.Clamp(Mathf.Lerp(-0.65f * (1 - diveLerp / 4), Yaxis, diveLerp / 4), -1, 1) * torqueMultiplier, 0, rotVec.z);
        }
        else
        {
            dTLift.DumpMem();
        }
    }

    //Plane rotation
    void PlaneRotation()
    {
        rb.AddRelativeTorque(rotVec, ForceMode.Force);
    }

    // Set the strength of the bounce screen effect
    void SetCameraShake(float shakeForce)
    {
        // Each of the three free-look rigs gets amplitude 2× and frequency 0.33× the shake force.
        VcamDefault.GetRig(0).GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = shakeForce * 2;
        VcamDefault.GetRig(0).GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = shakeForce * 0.33f;
        VcamDefault.GetRig(1).GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = shakeForce * 2;
        VcamDefault.GetRig(1).GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = shakeForce * 0.33f;
        VcamDefault.GetRig(2).GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = shakeForce * 2;
        VcamDefault.GetRig(2).GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = shakeForce * 0.33f;
    }

    public void ModifySensibility()
    {
        // ControllerToMouseSpeed keeps its default of 0, which selects controller values, until
        // this runs.
        if (inputManager.isMouse == true)
        {
            ControllerToMouseSpeed = 1;
        }
        else
        {
            ControllerToMouseSpeed = 0;
        }
    }

    void ChangePlaneVisualShader()
    {
        // The scroll value accumulates every step, adding up to 0.3 per step at 80 m/s or more.
        // The values go to sharedMaterial, so every renderer using that material sees them.
        shaderScroll += Mathf.Lerp(0, 0.3f, (rVelocity / 80f));
        PlayerManager.Instance.mRPlane.sharedMaterial.SetFloat("_DisplacementSpeed", shaderScroll);
        PlayerManager.Instance.mRPlane.sharedMaterial.SetFloat("_DisplacementLerp", Mathf.Lerp(0, 1f, rVelocity / 80f));
    }

    void RedBoost()
    {
        var d = CheckDistanceRedLine();
        // Within 10 units of a wind tunnel, redBoost reaches 1 in 0.5 s. The plane turns 1% per
        // step toward the tangent while keeping its up vector, and gains up to 2 acceleration
        // along the tangent.
        if (d.Item1 < 10)
        {
            redBoost = Mathf.Clamp01(redBoost + Time.deltaTime * 2);
            rb.rotation = Quaternion.Slerp(rb.rotation, Quaternion.LookRotation(d.Item2.normalized, rb.transform.up), 0.01f);
            rb.AddForce(d.Item2.normalized * redBoost * 2, ForceMode.Acceleration);
        }
        else
        {
            redBoost = Mathf.Clamp01(redBoost - Time.deltaTime * 2);
        }
    }

    void Gliding()
    {
        if (!lockedPowers)
        {
            if (inputManager.GetGliding())
            {
                // First glide step. An unscaled 0.1 s tween lowers Time.timeScale to slowDownValue
                // and scales fixedDeltaTime by the same factor, so the number of physics steps per
                // real second stays the same.
                if (GlideReset == true && reloadGlide == true)
                {
                    TailV.dragModifier = 6f;
                    TailV.liftModifier = 8f;
                    aircraftPhysics.SetThrustPercent(3f);
                    PaperShapeKey.Instance.Glide();
                    slowTween = DOTween.To((x) => {
                        slowTween.timeScale = 1;
                        Time.timeScale = Mathf.Lerp(1, slowDownValue, x); Time.fixedDeltaTime = Mathf.Lerp(0.0167f, 0.0167f * slowDownValue, x);
                        slowTween.timeScale = 1;
                    }, 0, 1, 0.1f).SetEase(Ease.Linear).SetUpdate(true);
                    GlideReset = false;
                }

                // Holding glide sets thrust to 2.25 each step. Any remaining dive charge of 0.5 or
                // more is cancelled and thrust drops to 0.
                aircraftPhysics.SetThrustPercent(2.25f);
                if (YPotential >= 0.5f)
                {
                    YPotential = 0;
                    aircraftPhysics.SetThrustPercent(0);
                }
            }
            else
            {
                // On release the tail values and thrust are restored, the 0.25 s glide cooldown
                // starts, and time is eased back to normal speed.
                if (GlideReset == false)
                {
                    TailV.dragModifier = 1f;
                    TailV.liftModifier = 1f;
                    aircraftPhysics.SetThrustPercent(0f);
                    GlideReset = true;
                    PaperShapeKey.Instance.RewindGlide();
                    StartCoroutine(WaitGlide());
                    slowTween = DOTween.To((x) => {
                        slowTween.timeScale = 1;
                        Time.timeScale = Mathf.Lerp(slowDownValue, 1, x); Time.fixedDeltaTime = Mathf.Lerp(0.0167f * slowDownValue, 0.0167f, x);
                    }, 0, 1, 0.1f).SetEase(Ease.Linear).SetUpdate(true);
                }
            }
        }
    }

    void Diving()
    {
        if (!lockedPowers)
        {
            if (PlayerState.Instance.currentState != PlayerState.playerTransformationState.Ball)
            {
                // A dive needs the dive button and no active 0.25 s cooldown.
                if (inputManager.GetDiving() && reloadDive == true)
                {
                    aircraftPhysics.SetThrustPercent(0);

                    // Diving first tick
                    if (DiveReset == true)
                    {
                        diveLerp = 0;
                        boostDiveLerp = 0;
                        //Set values
                        rotMem = transform.rotation;

                        // Priority 1000 lets the dive camera take over; it is set back to 0 on
                        // release.
                        VcamDive.m_Priority = 1000;

                        startDivingPosition = transform.position;

                        dTLift.DumpMem();

                        PaperShapeKey.Instance.Retract();

                        //Set Bool
                        DiveReset = false;

                        ptsSpeed.MovePsToDive();
                    }

                    DiveThePlane();
                    // The first step sets 0.1 so the distance branch runs from then on. A 30-unit
                    // dive gives a YPotential of 60.
                    if (YPotential == 0)
                    {
                        YPotential = 0.1f;
                    }
                    else
                    {
                        YPotential = Vector3.Distance(startDivingPosition, transform.position) * 2;
                    }
                }
                else
                {
                    if (DiveReset == false)
                    {
                        rotMem = transform.rotation;
                        VcamDive.m_Priority = 0;
                        DeDiveThePlane();
                        diveLerp = 0;
                        DiveReset = true;
                        PaperShapeKey.Instance.RewindRetract();
                        ptsSpeed.ResetPsPos();
                    }
                    // Payout after release: thrust is min(YPotential, 9.5), drained at 23.5 per
                    // second, so a charge of 60 lasts about 2.5 s.
                    if (YPotential >= 0.5f)
                    {
                        aircraftPhysics.SetThrustPercent(Mathf.Clamp(YPotential, 0, 9.5f));
                        YPotential -= Time.deltaTime * 23.5f;
                        LiftAfterDive();
                        if (YPotential < 0.5f)
                        {
                            aircraftPhysics.SetThrustPercent(0);
                        }
                    }
                }
            }
        }
    }

    public void ForceDeDive()
    {
        // Runs the same clean-up as releasing the dive but also clears YPotential, so no lift
        // payout follows.
        rotMem = transform.rotation;
        VcamDive.m_Priority = 0;
        DeDiveThePlane();
        diveLerp = 0;
        DiveReset = true;
        YPotential = 0;
        PaperShapeKey.Instance.RewindRetract();
        ptsSpeed.ResetPsPos();
    }

    void AddRandomForces()
    {
        // Each step moves the values by up to ±0.33 and clamps them to [-1, 1]. The torque scale
        // goes from 0.15 at rest to 10 at 65 m/s or more.
        randomXValue = Mathf.Clamp(randomXValue + (Random.Range(-0.33f, 0.33f)), -1, 1);
        randomYValue = Mathf.Clamp(randomYValue + (Random.Range(-0.33f, 0.33f)), -1, 1);

        rb.AddRelativeForce(new Vector3(randomXValue, randomYValue, 0), ForceMode.Force);
        rb.AddRelativeTorque(new Vector3(0, randomXValue, randomYValue * 0.25f) * Mathf.Lerp(0.15f, 10, rVelocity / 65), ForceMode.Force);
    }

    public void AddStartingForce()
    {
        // A velocity change of 20 along the current heading. A zero velocity normalizes to zero
        // and adds nothing.
        rb.AddForce(rb.velocity.normalized * 20, ForceMode.VelocityChange);
    }

    void Boost()
    {

        if (InputManager.Instance.GetJump() == false) { return; }
        // reloadBoostTween is an empty 1 s tween whose activity serves as the boost cooldown.
        if (reloadBoostTween.IsActive()) { return; }
        reloadBoostTween = DOTween.To((x) =>
        {

        }, 0, 1, 1f);
        // Velocity changes are applied on every tween update over 0.4 s with OutQuad easing. The
        // first term fades out by x = 0.5 and the second by x = 1.
        boostTween = DOTween.To((x) =>
        {
            rb.AddForce((Vector3.up * 0.5f + rb.transform.forward) * 0.7f * Mathf.Clamp01((1 - x * 2)), ForceMode.VelocityChange);
            rb.AddForce((rb.transform.forward.normalized * 2 + Vector3.up * 0.55f) * 0.55f * Mathf.Clamp01((1 - x)), ForceMode.VelocityChange);
        }, 0, 1, 0.4f).SetEase(Ease.OutQuad);
    }

    public void CustomBoost(float forceModifier, Vector3 customDir)
    {
        // Shares reloadBoostTween, so Boost stays blocked for 1 s afterward. The force fades to
        // zero halfway through the tween.
        reloadBoostTween = DOTween.To((x) =>
        {

        }, 0, 1, 1f);
        boostTween = DOTween.To((x) =>
        {
            rb.AddForce(customDir * forceModifier * 5 * Mathf.Clamp01((1 - x * 2)), ForceMode.VelocityChange);
        }, 0, 1, 0.4f).SetEase(Ease.OutQuad);
    }

    void CheckFacingVelocity()
    {
        // The && binds first: it triggers past 35° above 10 m/s, or keeps running while the latch
        // is false. It slerps 8% per step toward the velocity until the angle is under 10°.
        if (Vector3.Angle(transform.forward, rb.velocity) > 35f && rb.velocity.magnitude > 10 || isFacingGood == false)
        {
            isFacingGood = false;
            var rollerLook = Quaternion.LookRotation(rb.velocity, transform.up);
            rb.rotation = Quaternion.Slerp(rb.rotation, rollerLook, 0.08f);
            if (Vector3.Angle(transform.forward, rb.velocity) < 10)
            {
                isFacingGood = true;
            }
        }
    }

    public void BlockVerticalInput()
    {
        if (limiterTween != null)
        {
            // Kills any running limiter tween so two tweens don't write verticalLimiter at once.
            limiterTween.Kill();
        }
        // Upward input is fully blocked for the first 1 s, while the limiter is at 1 or more, then
        // recovers linearly over the next 1 s.
        limiterTween = DOTween.To((x) => { verticalLimiter = x; }, 2f, 0, 2);
    }

    IEnumerator WaitDive()
    {
        // Cooldown of 0.25 s scaled time, which is longer in real time while gliding slows time.
        reloadDive = false;
        yield return new WaitForSeconds(0.25f);
        reloadDive = true;
    }
    IEnumerator WaitGlide()
    {
        reloadGlide = false;
        yield return new WaitForSeconds(0.25f);
        reloadGlide = true;
    }
}

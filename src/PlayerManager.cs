/*
 * Switches the player between plane, ball and boat forms that share one Rigidbody, and updates
 * speed-based sound and a grounded flag. Awake caches the movement components. Start enters the
 * plane form and then pushes a starting force. Update reads the transform button to pick the next
 * form. Each Transform method rewrites the same set of components, child objects, Rigidbody
 * settings, camera priorities and effects, so a form's settings hold only until another Transform
 * call overwrites them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using static InputManager;

public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake without checking for an existing value, so other scripts reach the last
    /// PlayerManager that woke.
    /// </summary>
    public static PlayerManager Instance { get; private set; }
    
    public PlayerJellyEffect pJelly;
    public CinemachineBrain camBrain;
    public InputManager inputManager;
    
    public GameObject planeGO;
    public GameObject ballGO;
    public GameObject boatGO;
    public GameObject aeroGO;
    public CinemachineFreeLook vcamPlane;
    public CinemachineFreeLook vcamBall;
    public MeshesDeformation meshDeform;
    public Renderer mRBall, mRPlane;
    public Transform boidPos;
    
    [HideInInspector] public bool isGrounded;
    [HideInInspector] public bool isDrowning;
    
    [HideInInspector] public PlayerMovementPlane pMPlane;
    [HideInInspector] public PlayerMovementBall pMBall;
    [HideInInspector] public Crest.Examples.PaperBoat pMBoat;
    [HideInInspector] public AircraftPhysics aP;
    [HideInInspector] public Rigidbody rb;
    
    /// <summary>
    /// While true, Update ignores the transform button entirely.
    /// </summary>
    public bool flyLock;

    /// <summary>
    /// WaitTransform clears this for 1.8 seconds each time the plane form is entered. While it is
    /// false, Update refuses to switch back into the plane.
    /// </summary>
    bool transformReload  = true;
    
    private void Awake()
    {
        Instance = this;
        pMPlane = GetComponent<PlayerMovementPlane>();
        pMBall = GetComponent<PlayerMovementBall>();
        pMBoat = GetComponent<Crest.Examples.PaperBoat>();
        aP = GetComponent<AircraftPhysics>();
        rb = GetComponent<Rigidbody>();
    }

    private async void Start()
    {
        TransformToPlane(0);

        // Start runs synchronously up to the await, so inputManager is set before the first Update
        // reads it. InitializePlayer runs afterwards as the continuation of the yield.
        inputManager = InputManager.Instance;

        await Task.Yield();

        InitializePlayer();
    }

    public void InitializePlayer()
    {
        pMPlane.AddStartingForce();
    }
    
    /// <summary>
    /// All three checks read the same button press. In levels whose name starts with "10", the
    /// plane turns into a boat; elsewhere it turns into a ball. A ball or boat returns to the plane
    /// only when transformReload is set and the player isn't drowning. Each earlier switch returns,
    /// so at most one switch happens per frame.
    /// </summary>
    private void Update()
    {
        if(flyLock)
            return;
        
        if (GameState.Instance.currentState == GameState.gameState.CantPause)
            return;

        if (inputManager.GetTransform())
        {
            if (PlayerState.Instance.currentState != PlayerState.playerTransformationState.Ball)
            {
                if (!GameManager.Instance.currentLevelName.StartsWith("10"))
                {
                    TransformToBall();
                    return;
                }
            }
        }
        
        if (inputManager.GetTransform())
        {
            if (PlayerState.Instance.currentState != PlayerState.playerTransformationState.Plane)
            {
                if (transformReload)
                {
                    if (!isDrowning)
                    {
                        TransformToPlane(1);
                        return;
                    }
                }
            }
        }

        // This is also reached when the plane switch above was refused, so in a "10" level a ball
        // that can't become a plane turns into a boat instead.
        if (inputManager.GetTransform())
        {
            if (PlayerState.Instance.currentState != PlayerState.playerTransformationState.Boat)
            {
                if (GameManager.Instance.currentLevelName.StartsWith("10"))
                {
                    TransformToBoat();
                }
            }
        }
    }

    void FixedUpdate()
    {
        // Mathf.Lerp clamps its factor. lowWind is 0.25 at speed 50 and reaches 0.5 at 100.
        // highWind is silent up to speed 40, is 0.75 at 65 and reaches its full 1.5 from 90.
        SoundManager.Instance.lowWind.volume = Mathf.Lerp(0, .5f, rb.velocity.magnitude / 100);
        SoundManager.Instance.highWind.volume = Mathf.Lerp(0, 1.5f, (rb.velocity.magnitude - 40) / 50);
        
        SoundManager.Instance.LerpVelocityMusic(rb.velocity.magnitude);

        isGrounded = CheckIfGrounded();
    }

    bool CheckIfGrounded()
    {
        // Mask bits for layers 0 and 13. Any hit on those layers within 0.85 units below the
        // Rigidbody position counts as grounded.
        int layerMask = (1 << 0) | (1 << 13);
        if (Physics.Raycast(rb.position, Vector3.down, 0.85f, layerMask))
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Sets transform.position directly and leaves the Rigidbody's velocity unchanged.
    /// </summary>
    public void ForceMovePlayer(Vector3 pos)
    {
        transform.position = pos;
    }

    public void ForceTurn(Vector3 forwardDir)
    {
        rb.rotation = Quaternion.LookRotation(forwardDir, Vector3.up);
    }
    
    /// <summary>
    /// Viewport coordinates run from 0 to 1 across the visible screen and fall outside that range
    /// when the player is off screen. The depth component is dropped.
    /// </summary>
    public Vector2 GetScreenPlayerPos()
    {
        var pos = rb.position;
        var rawPos = GameManager.Instance.mainCamera.WorldToViewportPoint(pos);
        return new Vector2(rawPos.x, rawPos.y);
    }
    
    #region Transformations
 

    /// <summary>
    /// The plane and boat scripts are disabled at once, but the child objects swap to the ball only
    /// when the morph tween completes. Until then the previous model stays visible.
    /// </summary>
    public void TransformToBall()
    {
        pMPlane.ptsSpeed.ForceDisablePs();
        rb.useGravity = true;
        
        PlayerState.Instance.currentState = PlayerState.playerTransformationState.Ball;
        
        pMPlane.enabled = false;
        aP.enabled = false;

        meshDeform.enabled = false;
        pMBoat.enabled = false;

        PaperShapeKey.Instance.Morph().OnComplete(() =>
        {
            ballGO.SetActive(true);
            boatGO.SetActive(false);
            planeGO.SetActive(false);
            aeroGO.SetActive(false);
        });

        rb.mass = 1;
        rb.maxAngularVelocity = 70;
        
        CameraManager.Instance.ResetCameraAngle(1);
        
        CameraManager.Instance.CameraChangeBlendTime(0.8f);

        // Clears the stored contacts and jump timers so ground data from the previous form doesn't
        // count. ResetJumpLerp also blocks a jump until jumpDelay has passed.
        GetComponent<PlayerMovementBall>().contactCount = 0;
        GetComponent<PlayerMovementBall>().ResetJumpLerp();
		
        vcamBall.m_Priority = 10;
        vcamPlane.m_Priority = 0;

        pJelly.enabled = true;
        
        ParticleEffectManager.Instance.SwitchToBall();

        // Calls ForceDisablePs again 0.05 seconds later, in addition to the call at the top of
        // this method.
        StartCoroutine(WaitFix());
        
        SoundManager.Instance.PlayPlayerSfx(SoundManager.Instance.playerSC.transformationToBall, 0.25f);

        // Lifts the body 0.125 units straight up. Only the Rigidbody position changes, so velocity
        // is kept.
        rb.position = new Vector3(rb.position.x, rb.position.y + 0.125f, rb.position.z);
    }

    /// <summary>
    /// Follows the same sequence as TransformToBall, but enables the boat script, disables ball
    /// movement, sets angular drag to 7 and raises mass to 1000. It keeps the ball camera,
    /// particles and sound.
    /// </summary>
    public void TransformToBoat()
    {
        pMPlane.ptsSpeed.ForceDisablePs();
        rb.useGravity = true;
        
        PlayerState.Instance.currentState = PlayerState.playerTransformationState.Boat;
        
        pMPlane.enabled = false;
        pMBall.enabled = false;
        aP.enabled = false;

        meshDeform.enabled = false;
        pMBoat.enabled = true;
        
        PaperShapeKey.Instance.Morph().OnComplete(() =>
        {
            boatGO.SetActive(true);
            ballGO.SetActive(false);
            planeGO.SetActive(false);
            aeroGO.SetActive(false);
        });

        rb.angularDrag = 7;
        
        rb.mass = 1000;
        rb.maxAngularVelocity = 70;
        
        CameraManager.Instance.ResetCameraAngle(1);
        
        CameraManager.Instance.CameraChangeBlendTime(0.8f);

        GetComponent<PlayerMovementBall>().contactCount = 0;
        GetComponent<PlayerMovementBall>().ResetJumpLerp();
		
        vcamBall.m_Priority = 10;
        vcamPlane.m_Priority = 0;

        pJelly.enabled = true;
        
        ParticleEffectManager.Instance.SwitchToBall();

        StartCoroutine(WaitFix());
        
        SoundManager.Instance.PlayPlayerSfx(SoundManager.Instance.playerSC.transformationToBall, 0.25f);
    }
    
    /// <summary>
    /// index 0 is the spawn entry used by Start: a forward velocity kick of 8 with no sound,
    /// upgrade scaling, aerodynamics delay or blend change. index 1 is the player-triggered switch.
    /// Unlike the other forms, the morph reset and the model swap happen at once.
    /// </summary>
    public void TransformToPlane(int index)
    {
        // Starts the 1.8-second lock on transformReload before any other step.
        StartCoroutine(WaitTransform());
        
        rb.useGravity = false;
        
        PaperShapeKey.Instance.ResetMorph();
        
        meshDeform.RestoreMeshInstant();
        
        PlayerState.Instance.currentState = PlayerState.playerTransformationState.Plane;
        
        ballGO.SetActive(false);
        planeGO.SetActive(true);
        boatGO.SetActive(false);

        pMPlane.enabled = true;
        aP.enabled = true;

        meshDeform.enabled = true;
        pMBoat.enabled = false;
        
        // Points the plane along its current velocity. At rest, as at spawn, it keeps its rotation.
        if (rb.velocity != Vector3.zero)
        {
            transform.forward = rb.velocity;
        }
        // Clearing angular velocity and angular drag keeps spin from the ball form out of flight.
        // maxAngularVelocity 10 then caps how fast the plane can rotate.
        rb.angularVelocity = Vector3.zero;

        rb.angularDrag = 0;

        rb.mass = 8.5f;
        
        rb.drag = 0.0325f;
        rb.maxAngularVelocity = 10;

        if (index == 1)
        {
            // (transform.forward * 1.4).normalized is just the forward direction, so the kick is 8
            // scaled by the upgrade. Lerp clamps the multiplier to 0–1. At 0.5, forward gains 8 ×
            // 1.375 = 11 and upward gains 5.5 × 1.15 ≈ 6.3, both as instant velocity changes.
            rb.AddForce(((transform.forward * 1.4f).normalized * 8) * Mathf.Lerp(1, 1.75f, UpgradeManager.Instance.planeSpeedUpgradeMult), ForceMode.VelocityChange);
            rb.AddForce(Vector3.up.normalized * 5.5f * Mathf.Lerp(1, 1.3f, UpgradeManager.Instance.planeSpeedUpgradeMult), ForceMode.VelocityChange);

            // Hides aeroGO now; WaitActivation shows it again 0.25 seconds later.
            ActivateAerodynamics(false);

            SoundManager.Instance.PlayPlayerSfx(SoundManager.Instance.playerSC.transformationToPlane, 0.5f);
        }
        else if (index == 0)
        {
            rb.AddForce(((transform.forward * 2).normalized * 8), ForceMode.VelocityChange);
        }

        // The camera angle and priorities switch for both index values. Only the player-triggered
        // switch shortens the blend to 0.35 seconds.
        CameraManager.Instance.ResetCameraAngle(0);
        
        if (index == 1)
        {
            CameraManager.Instance.CameraChangeBlendTime(0.35f);
        }

        vcamPlane.m_YAxis.Value = 0.55f;
        vcamBall.m_Priority = 0;
        vcamPlane.m_Priority = 10;

        ParticleEffectManager.Instance.SwitchToPlane();
        pJelly.enabled = false;
    }
    
    #endregion
    
    /// <summary>
    /// FreezeAll stops all movement and rotation. DeFreezePlayer sets constraints to None, which
    /// also drops any constraints that were set before freezing.
    /// </summary>
    public void FreezePlayer()
    {
        Instance.aP.enabled = false;
        rb.constraints = RigidbodyConstraints.FreezeAll;
    }
    
    public void DeFreezePlayer()
    {
        rb.constraints = RigidbodyConstraints.None;
        Instance.aP.enabled = true;
    }

    /// <summary>
    /// Passing false hides aeroGO for only 0.25 seconds, because WaitActivation then calls this
    /// method with true.
    /// </summary>
    public void ActivateAerodynamics(bool activate)
    {
        if (!activate)
        {
            StartCoroutine(WaitActivation());
        }

        aeroGO.SetActive(activate);
    }

    IEnumerator WaitActivation()
    {
        yield return new WaitForSeconds(.25f);
        ActivateAerodynamics(true);
    }

    IEnumerator WaitFix()
    {
        yield return new WaitForSeconds(0.05f);
        
        pMPlane.ptsSpeed.ForceDisablePs();
    }
    
    /// <summary>
    /// Each call clears transformReload and sets it again after 1.8 seconds. Overlapping calls each
    /// set it true when their own wait ends.
    /// </summary>
    IEnumerator WaitTransform()
    {
        transformReload = false;
        yield return new WaitForSeconds(1.8f);
        transformReload = true;
    }
}

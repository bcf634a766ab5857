/*
 * Drives the ball form. Each physics step it steers a rolling Rigidbody from camera-relative
 * input, tunes drag, gravity, friction and bounciness, and handles jumps. Collision callbacks fill
 * GroundContacts, which decides IsGrounded and supplies the surface normal used to bend movement
 * along slopes and to aim jumps. A jump needs the button released since the last jump and a short
 * cooldown, and holding the button adds a fading upward push. Physics work is skipped while
 * PlayerState reports the plane form.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.InputSystem.Controls;

public class PlayerMovementBall : MonoBehaviour
{
    public InputManager inputManager;
    public PlayerManager PM;
    public Rigidbody rb;
    /// <summary>
    /// Contact points from collisions with anything except this Rigidbody. An empty list means no
    /// ground contact.
    /// </summary>
    public List<ContactPoint> GroundContacts = new List<ContactPoint>();
    public PhysicMaterial pMat;

    /// <summary>
    /// Normal of the first contact of the latest collision, used to project movement onto the
    /// surface.
    /// </summary>
    private Vector3 NormalOld = Vector3.up;
    private Vector3 moveDirection;
    
    [Space][Header("Ball Behavior")]
    public float fallGravityMultiplier = 2f;
    public float moveForce = 5f;
    public float jumpForce = 10f;

    [Space]
    public float jumpPossibilityDelay = 0.35f;
    public float jumpDelay = 0.025f;
    
    [HideInInspector]
    public int contactCount = 0;

    [HideInInspector]
    public float angleGround;

    private Vector3 LastJumpNormal = Vector3.up;

    private Vector3 LastJumpedNormal = Vector3.up;
    /// <summary>
    /// True while touching ground, or during a grace period of up to jumpPossibilityDelay seconds
    /// after leaving it. The grace period applies only if the last jump was more than 0.3 seconds
    /// ago, so a jump doesn't reopen the window.
    /// </summary>
    public bool IsGrounded => GroundContacts.Count > 0 || (timeSinceLastGroundContact <= jumpPossibilityDelay && timeSinceActualJump > 0.3f);

    private float timeSinceLastGroundContact = 0f;
    private float timeSinceActualJump = 0f;

    private float airDragLerp = 0f;

    private Vector2 frictionVars = Vector2.zero;
    private float bouncinessFriction = 0.1f;
    
    [HideInInspector]
    public float raceMovementMultiplier = 1;

    private float waterSlow = 1f;
    private float waterSlowJump = 1f;

    private float longJumpLerp = 1f;

    /// <summary>
    /// Uses a shorter 0.1-second grace and no jump condition. The movement code here uses
    /// IsGrounded instead.
    /// </summary>
    public bool IsPhysicallyGrounded => GroundContacts.Count > 0 || timeSinceLastGroundContact <= 0.1f;

    /// <summary>
    /// Gate for OnCollisionStay. WaitJump sets it every 0.2 seconds, and OnCollisionExit and
    /// JumpBall also set it. Each refresh clears it, so stay contacts are rebuilt at most once per
    /// setting.
    /// </summary>
    private bool CanCheck = false;
    
    public static event Action OnJump;

    private void Awake()
    {
        // pMat is changed every physics step, so its starting friction and bounciness are saved
        // here and written back in OnDestroy.
        frictionVars = new Vector2(pMat.dynamicFriction, pMat.staticFriction);
        bouncinessFriction = pMat.bounciness;
    }

    /// <summary>
    /// Replaces this collider's stored contacts with the current ones, but only when CanCheck is
    /// set. Between refreshes the list keeps whatever the last refresh or OnCollisionEnter stored.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (CanCheck)
        {
            GroundContacts.RemoveAll(x => x.otherCollider == collision.collider);
        
            CanCheck = false;

            GroundContacts.AddRange(collision.contacts.Where(x => x.otherCollider.attachedRigidbody != rb));

            NormalOld = collision.contacts[0].normal;
        }
    }

    private bool HasJump = false;
    private bool HasLongJump = false;
    private bool HasLongJumpDisabler = false;

    /// <summary>
    /// Each collision entry starts another WaitJump loop, and these run until OnCollisionExit stops
    /// all coroutines. Landing clears HasLongJumpDisabler so the next held jump can push again. The
    /// hit sound needs a relative speed above 20.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        StartCoroutine(WaitJump());
        
        GroundContacts.AddRange(collision.contacts.Where(x => x.otherCollider.attachedRigidbody != rb));

        NormalOld = collision.contacts[0].normal;

        HasLongJumpDisabler = false;
        
        if (collision.relativeVelocity.magnitude > 20f)
        {
            SoundManager.Instance.PlayPlayerSfx(SoundManager.Instance.playerSC.ballHit, 0.5f);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        // Stops every coroutine on this component, including all WaitJump loops and any pending
        // ResetLastContactAtEndOfFrame.
        StopAllCoroutines();
        
        NotifyCollisionExit(collision.collider);

        CanCheck = true;
    }

    public void NotifyCollisionExit(Collider other)
    {
        GroundContacts.RemoveAll(x => x.otherCollider == other);
    }

    public void ResetContacts()
    {
        GroundContacts.Clear();
        GroundContacts.TrimExcess();
    }

    /// <summary>
    /// Returns jump state to a just-landed state with no contacts. HasJump true with
    /// timeSinceActualJump 0 blocks a new jump until CheckJump counts past jumpDelay.
    /// </summary>
    public void ResetJumpLerp()
    {
        airDragLerp = 0f;
        longJumpLerp = 0f;
        
        HasJump = true;
        HasLongJump = false;
        HasLongJumpDisabler = false;
        
        timeSinceActualJump = 0;
        timeSinceLastGroundContact = 0;
        ResetContacts();
    }

    private void OnDestroy()
    {
        pMat.dynamicFriction = frictionVars.x;
        pMat.staticFriction = frictionVars.y;
        pMat.bounciness = bouncinessFriction;
    }

    /// <summary>
    /// Update sets this when the jump button is released, and each jump clears it, so holding the
    /// button can't chain jumps.
    /// </summary>
    bool hasJumpUp = true;
    
    private void Update()
    {
        if (inputManager.GetJumpUp())
        {
            hasJumpUp = true;
        }
    }

    void FixedUpdate()
    {
        if (PlayerState.Instance.currentState == PlayerState.playerTransformationState.Plane)
        {
            return;
        }

        // The timer counts up only while there are no contacts. LastJumpNormal takes the first
        // contact's normal as a fallback for jumping after leaving ground.
        if (GroundContacts.Count == 0)
        {
            timeSinceLastGroundContact += Time.fixedDeltaTime;
        }
        else
        {
            timeSinceLastGroundContact = 0f;
            LastJumpNormal = GroundContacts[0].normal;
        }

        MoveBall();

        CheckJump();
    }

    void MoveBall()
    {   
        if (NormalOld == Vector3.zero) NormalOld = Vector3.up;
        
        
        // Input is doubled and clamped, so half deflection already gives full strength, and the
        // horizontal axis is negated. Two camera-based rotations are averaged at 0.5 each and 0.3
        // is added upward, so with no input the vector is (0, 0.3, 0).
        moveDirection = inputManager.GetViewpointRotation(true) * new Vector3(Mathf.Clamp(-inputManager.GetHorizontalMovement() * 2f, -1f, 1f), 0,
            Mathf.Clamp(inputManager.GetVerticalMovement() * 2f, -1f, 1f)) * 0.5f;
        
        moveDirection += inputManager.GetViewpointRotation(false) * new Vector3(Mathf.Clamp(-inputManager.GetHorizontalMovement() * 2f, -1f, 1f), 0,
            Mathf.Clamp(inputManager.GetVerticalMovement() * 2f, -1f, 1f)) * 0.5f + new Vector3(0, 0.3f, 0);

        
        
        // For a unit normal N, Cross(Cross(N, m), N) keeps the part of m along the surface. On
        // flat ground with N = up, (0.5, 0.3, 0) becomes (0.5, 0, 0). With no input it becomes
        // zero, which is the case the friction check below catches.
        if (IsGrounded)
        {
            Vector3 axis = Vector3.Cross(NormalOld, moveDirection);
            moveDirection = Vector3.Cross(axis, NormalOld);
        }
        
        Vector3 targetVelocity = moveDirection;
        // Both angles measure the move direction against up; above 90 degrees it points downward.
        float angle = Vector3.Angle(targetVelocity, Vector3.up);

        float angle2 = Vector3.Angle(Vector3.up, moveDirection);
        angleGround = angle2;

        var moveForceL = moveForce * raceMovementMultiplier;

        float drag = 0f;

        if (IsGrounded || PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Flag )
        {
            SoundManager.Instance.ballRoll.volume = Mathf.Lerp(0, 1f, rb.velocity.magnitude / 20);
            
            airDragLerp = 0f;

            // Mathf.Lerp clamps its factor. At speed 15 or below, drag is 0.7; at 50 it is 0.425;
            // from 85 it is 0.15.
            drag = Mathf.Lerp(.7f, .15f, (rb.velocity.magnitude - 15f) / 70f);

            moveForceL *= 2.25f;

            // Above 92 degrees the surface direction points downhill, so drag drops by 0.35 and
            // the force rises by 5.
            if (angle2 > 92)
            {
                drag -= 0.35f;
                moveForceL += 5;
            }
        }
        else
        {
            SoundManager.Instance.ballRoll.volume = 0;
            
            moveForceL *= 1f;
            // Reaches 1 after 1.5 seconds in the air once clamped below. Time.deltaTime inside
            // FixedUpdate is the fixed step.
            airDragLerp += Time.deltaTime / 1.5f;
            
            drag = Mathf.Lerp(.7f, .15f, (rb.velocity.magnitude - 20f) / 50f);
        }
        
        moveForceL *= waterSlow;

        float moveDragMultiplier = 1f;

        float moveDragMultiplier1 = 1f;
        float moveDragMultiplier2 = 7.5f;
        int d;
        // d is 1 only with no input while grounded or in the Flag state, making the inner Lerp
        // 7.5; otherwise it is 1. The outer Lerp fades this back to 1 with speed: full below 15,
        // 4.25 at 20, and none from 25. Letting go therefore brakes the ball only at low speed.
        if (inputManager.GetAnyPlayerMovement() ||
            ((!IsGrounded && PlayerState.Instance.currentEnvironmentState != PlayerState.playerEnvironmentState.Flag)))
            d = 0;
        else
            d = 1;
        
        moveDragMultiplier = Mathf.Lerp(Mathf.Lerp(moveDragMultiplier1, moveDragMultiplier2, d), 1,
            (PM.rb.velocity.magnitude - 15) / 10);
        
        airDragLerp = Mathf.Clamp01(airDragLerp);
        
        rb.drag = drag * moveDragMultiplier;

        float airMultiplier = Mathf.Lerp(1, 3, airDragLerp);
        float airMultiplier2 = Mathf.Lerp(1, 3, airDragLerp);

        // Friction is full when moveDirection is zero. Because of the 0.3 upward bias, that
        // happens only after the surface projection with no input. Otherwise the values saved in
        // Awake are used.
        if (moveDirection.magnitude == 0)
        {
            pMat.dynamicFriction = 1;
            pMat.staticFriction = 1;
        }
        else
        {
            pMat.dynamicFriction = frictionVars.x;
            pMat.staticFriction = frictionVars.y;
        }

        // At rest the lerp gives 1.225, capped to 1. From speed 30 it reaches five times the
        // original bounciness, still capped at 1.
        pMat.bounciness = Mathf.Min(1,Mathf.Lerp(1.10f + 0.125f, bouncinessFriction * 5, rb.velocity.magnitude / 30));
        
        // When the move direction points upward (up to 90 degrees), a pull opposite to it is
        // added. Its strength grows from 0 at 90 degrees to full at 50 degrees or less. With no
        // input in the air, (0, 0.3, 0) pulls down by 0.6 times airMultiplier squared when the
        // multiplier is the default 2.
        if (angle > 90)
        {
            Debug.DrawRay(transform.position, targetVelocity, Color.red, 1f);
        }
        else
        {
            rb.AddForce(-(targetVelocity) * fallGravityMultiplier * Mathf.Pow(airMultiplier,2) * Mathf.Lerp(0f,1f,Mathf.Abs(angle - 90)/40), ForceMode.Acceleration);
            Debug.DrawRay(transform.position, -targetVelocity, Color.red, 1f);
        }
        
        // With the default multiplier of 2, this adds 0.8 g of extra gravity. That rises to 7.2 g
        // once airMultiplier reaches 3 after 1.5 seconds airborne.
        rb.AddForce(Physics.gravity * fallGravityMultiplier * Mathf.Pow(airMultiplier,2) * 0.4f, ForceMode.Acceleration);

        if (IsGrounded)
        {
            // (z, 0, -x) is up × moveDirection, the axis that rolls the ball toward the move
            // direction. Airborne movement below gets only 15% of the torque but 1.25 times the
            // push.
            rb.AddTorque(new Vector3(moveDirection.z, 0, -moveDirection.x) * (moveForceL * 0.5f) * airMultiplier2);
            rb.AddForce(moveDirection * moveForceL * airMultiplier2);
        }
        else if (PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Flag)
        {
            rb.AddTorque(new Vector3(moveDirection.z, 0, -moveDirection.x) * (moveForceL * 0.5f) * 1f);
            rb.AddForce(moveDirection * moveForceL * 1f);
        }
        else
        {
            rb.AddTorque(new Vector3(moveDirection.z, 0, -moveDirection.x) * (moveForceL * 0.5f) * airMultiplier2 * 0.15f);
            rb.AddForce(moveDirection * moveForceL * airMultiplier2 * 1.25f);
        }

        // Water and other states leave angularDrag as it was. Every branch allows up to 100 rad/s
        // of spin.
        if (PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Flag)
        {
            rb.angularDrag = 7;
            rb.maxAngularVelocity = 100;
        }
        else if (PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Regular)
        {
            rb.angularDrag = 7;
            rb.maxAngularVelocity = 100;
        }
        else
        {
            rb.maxAngularVelocity = 100;
        }
    }

    /// <summary>
    /// A jump needs the button, plus ground or the Water or Flag state, plus HasJump false and a
    /// release since the last jump. HasJump acts as a cooldown that clears after jumpDelay, or
    /// after jumpDelay plus 1 second in Water.
    /// </summary>
    void CheckJump()
    {
        timeSinceActualJump += Time.deltaTime;
        if (inputManager.GetJump())
        {
            if (IsGrounded || PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Water || PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Flag)
            {
                if (!HasJump && hasJumpUp )
                {
                    longJumpLerp = 0f;
                    
                    HasJump = true;

                    JumpBall();

                    timeSinceActualJump = 0f;

                    hasJumpUp = false;
                }
            }
        }


        if (HasJump)
        {
            float waterDelay = 0f;
            if (PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Water)
            {
                waterDelay = 1;
            }
            
            if (timeSinceActualJump >= jumpDelay + waterDelay)
            {
                HasJump = false;
            }
        }
        
        // The long jump stays active while the button is held. Releasing it in the air sets
        // HasLongJumpDisabler until the next OnCollisionEnter. The push factor Lerp(2, 0,
        // longJumpLerp^1.5) falls from 2 to 0 as longJumpLerp rises by 1 every 1.5 seconds.
        if (inputManager.GetJump() && !HasLongJumpDisabler)
        {
            HasLongJump = true;
        }
        else
        {
            if (!IsGrounded)
            {
                HasLongJumpDisabler = true;
            }
            HasLongJump = false;
        }

        if (HasLongJump)
        {
            longJumpLerp += Time.deltaTime / 1.5f;
            
            rb.AddForce((LastJumpedNormal * jumpForce + Vector3.up * jumpForce * 2) * Mathf.Lerp(2,0,Mathf.Pow(longJumpLerp,1.5f)), ForceMode.Acceleration);
        }
    }

    public void ForceJump()
    {
        JumpBall();
    }
    
    void JumpBall()
    {
        CanCheck = true;

        SoundManager.Instance.PlayPlayerSfx(SoundManager.Instance.playerSC.ballJump, 0.5f);
        
        Vector3 normal = Vector3.zero;

        // Each contact adds its normal twice plus up, which tilts the jump toward vertical. With
        // two or more contacts, near-vertical surfaces (normal.y below 0.15) are skipped, and if
        // all of them are skipped the sum stays zero. Flat ground gives 3·up, so the normal is up.
        // A lone wall with normal (1, 0, 0) gives (2, 1, 0), about (0.89, 0.45, 0) once
        // normalized.
        foreach (ContactPoint cp in GroundContacts)
        {
            if (GroundContacts.Count() >= 2 && cp.normal.y < 0.15f)
            {
                continue;
            }
            normal += new Vector3(cp.normal.x, cp.normal.y,
                cp.normal.z); 
            
            normal += new Vector3(cp.normal.x, cp.normal.y,
                cp.normal.z) + Vector3.up; 
        }

        // With no contacts, as in a grace-period jump, the last stored normal is reused.
        if (GroundContacts.Count() == 0)
        {
            normal = LastJumpNormal;
        }

        normal = normal.normalized;
        
        // Stored before the Water and Flag overrides below, so those forced up normals aren't
        // remembered.
        LastJumpNormal = normal;
        LastJumpedNormal = normal;

        float jumpDir = 1f;
        if (!inputManager.GetAnyPlayerMovement() && IsGrounded)
        {
            jumpDir = 1.25f;
        }

        if (PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Water)
        {
            normal = Vector3.up;
        }

        if (PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Flag)
        {
            normal = Vector3.up;
        }

        // With the default jumpForce of 10, a standing grounded jump on flat ground gives 10 + 25
        // = 35 upward. In Water the vector is also scaled by waterSlowJump and 2.3, which is 0.92
        // overall after SlowBallInWater.
        var jumpVector = normal * jumpForce + Vector3.up * 2 * jumpForce * jumpDir;

        jumpVector *= waterSlowJump;

        if (PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Water )
        {
            jumpVector *= 2.3f;
        }
        else if (PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Flag)
        {
            jumpVector *= 1.5f;
        }

        // Drag is zeroed before the impulse; MoveBall sets it again on the next physics step.
        rb.drag = 0f;
        
        rb.AddForce(jumpVector, ForceMode.Impulse);
        
        OnJump?.Invoke();
        
        PlayerJellyEffect.Instance.JumpUpdate(jumpVector);
        
        // The coroutine waits for an empty contact list and then sets the timer to 999, ending the
        // grace period at once. The list is cleared right after this call, so the wait normally
        // ends the next time it is checked.
        StartCoroutine(ResetLastContactAtEndOfFrame());
        
        GroundContacts.Clear();
    }

    public void SlowBallInWater()
    {
        waterSlow = 0.4f;
        waterSlowJump = 0.4f;
    }
    
    public void ResetSlowBallInWater()
    {
        waterSlow = 1f;
        waterSlowJump = 1f;
    }

    IEnumerator ResetLastContactAtEndOfFrame()
    {
        yield return new WaitUntil(() => GroundContacts.Count == 0);

        timeSinceLastGroundContact = 999f;
    }

    /// <summary>
    /// Sets CanCheck every 0.2 seconds forever; only StopAllCoroutines in OnCollisionExit ends it.
    /// </summary>
    IEnumerator WaitJump()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            
            CanCheck = true;
        }
    }
}

/*
 * Start uses the FreeLook camera if the object has one, otherwise the VirtualCamera, and records
 * its starting field of view. Nothing updates while the game state is CantPause. For the plane
 * form, the speed-driven field of view blends in over three seconds from the value the other forms
 * last reached.
 */
using UnityEngine;
using Cinemachine;

/// <summary>
/// Sets field of view from rigidbody speed. On a FreeLook camera it also rolls the view (Dutch)
/// from horizontal input in plane form.
/// </summary>
public class FovSpeedCam : MonoBehaviour
{
  public PlayerManager pM;
  private CinemachineFreeLook vcam;
  private CinemachineVirtualCamera vcamV;
  private float fovStart = 80f;
  /// <summary>
  /// Recorded on every frame outside the plane form, so entering the plane form blends from this
  /// value.
  /// </summary>
  private float lastFovOfBall = 80f;

  private float dutchValue;
  private float dutchInput;
  private float dutchInputModified;
  void Start()
  {
    if (GetComponent<CinemachineFreeLook>() != null)
    {
      vcam = GetComponent<CinemachineFreeLook>();
      fovStart = vcam.m_Lens.FieldOfView;
    }
    else
    {
      vcamV = GetComponent<CinemachineVirtualCamera>();
      fovStart = vcamV.m_Lens.FieldOfView;
    }

    lastFovOfBall = fovStart;
  }
  /// <summary>
  /// A 0 to 1 blend weight that rises over 3 seconds in the plane form.
  /// </summary>
  float lerpSmoothPlane;
  // Update is called once per frame
  void Update()
  {

    if (GameState.Instance.currentState == GameState.gameState.CantPause)
    {
      return;
    }

    if (vcam != null)
    {
      float speedLimitMax = 100f;
      float speedLimitMin = 40f;
      if (PlayerState.Instance.currentState == PlayerState.playerTransformationState.Plane)
      {
        lerpSmoothPlane += Time.deltaTime / 3f;
        lerpSmoothPlane = Mathf.Clamp01(lerpSmoothPlane);
        // Speed is mapped from the range 40–100 onto 0–1. At a speed of 70 with a full blend
        // weight, the field of view lands halfway between the start value and 110.
        vcam.m_Lens.FieldOfView = Mathf.Lerp(Mathf.Lerp(lastFovOfBall, fovStart, lerpSmoothPlane), 110f, Mathf.Clamp01((pM.rb.velocity.magnitude - speedLimitMin) / (speedLimitMax - speedLimitMin)) * lerpSmoothPlane);

      }
      else
      {
        // Falls back in 0.5 s, so re-entering the plane form restarts the blend from near zero.
        lerpSmoothPlane -= Time.deltaTime / 0.5f;
        lerpSmoothPlane = Mathf.Clamp01(lerpSmoothPlane);
        vcam.m_Lens.FieldOfView = Mathf.Lerp(vcam.m_Lens.FieldOfView, Mathf.Lerp(fovStart, 110f, Mathf.Clamp01((pM.rb.velocity.magnitude - speedLimitMin) / (speedLimitMax - speedLimitMin))), Time.deltaTime);
        lastFovOfBall = vcam.m_Lens.FieldOfView;
      }
      // Full input adds 0.4 per frame. The value then decays toward 0 and is clamped to ±60.
      dutchInput += Mathf.Clamp(InputManager.Instance.GetHorizontalMovement() + InputManager.Instance.GetHorizontalMouseMovement(), -1f, 1f) * 0.4f;
      dutchInput = Mathf.Lerp(dutchInput, 0f, Time.deltaTime / 1f);
      dutchInput = Mathf.Clamp(dutchInput, -60f, 60f);
      // Subtracts a dead zone of 4 while keeping the sign. For example, 10 becomes 6 and -3
      // becomes 0.
      float dutchSelector = dutchInput - Mathf.Min(4f, dutchInput * Mathf.Sign(dutchInput)) * Mathf.Sign(dutchInput);

      if (PlayerState.Instance.currentState != PlayerState.playerTransformationState.Plane)
      {
        dutchInputModified = Mathf.Lerp(dutchInputModified, 0f, Time.deltaTime / 0.5f);
        vcam.m_Lens.Dutch = dutchInputModified;
        dutchInput = 0f;
      }
      else
      {
        dutchInputModified = Mathf.Lerp(dutchInputModified, dutchSelector, Time.deltaTime / 1.15f);
        // The roll is scaled by (speed − 8) / 20, with t clamped by Lerp. That gives 0 at speed 8
        // or below, 0.5 at 18 and full roll from 28.
        vcam.m_Lens.Dutch = dutchInputModified * Mathf.Lerp(0f, 1f, (PlayerManager.Instance.rb.velocity.magnitude - 8f) / 20f);
      }

    }
    else
    {
      // Mathf.Lerp clamps its t value, so the field of view reaches 80 at a speed of 70 even
      // though the clamped term can reach 100/50.
      vcamV.m_Lens.FieldOfView = Mathf.Lerp(vcamV.m_Lens.FieldOfView, Mathf.Lerp(fovStart, 80f, Mathf.Clamp(pM.rb.velocity.magnitude - 20f, 0f, 100f) / 50f), Time.deltaTime);
    }

  }

}

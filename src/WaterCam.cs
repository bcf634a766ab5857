/*
 * Blends a FreeLook camera's three orbits between their values at Start and water values. The
 * water values are set from inspector Vector2s, with x as height and y as radius. In each
 * FixedUpdate the blend value rises while the player's environment is Water and falls otherwise.
 * The orbits are then rewritten from it.
 */
using Cinemachine;
using UnityEngine;

public class WaterCam : MonoBehaviour
{
  public GameManager gM;
  private PlayerState playerState;
  private CinemachineFreeLook vcam;
  private CinemachineFreeLook.Orbit defaultOrbitTop;
  private CinemachineFreeLook.Orbit defaultOrbitMid;
  private CinemachineFreeLook.Orbit defaultOrbitBot;
  private CinemachineFreeLook.Orbit waterOrbitTop;
  private CinemachineFreeLook.Orbit waterOrbitMid;
  private CinemachineFreeLook.Orbit waterOrbitBot;
  public Vector2 topRig;
  public Vector2 midRig;
  public Vector2 botRig;
  private float lerpedCam;
  /// <summary>
  /// A full change from 0 to 1 takes 2 seconds.
  /// </summary>
  private float timeToLerp = 2f;
  /// <summary>
  /// Lets the blend value sink as low as -0.33. Lerp clamps t, so the orbits stay at their defaults
  /// there. Re-entering water then waits about 0.66 s (0.33 × 2) before the camera moves.
  /// </summary>
  private float startTimeOffset = 0.33f;
  private void Start()
  {
    playerState = PlayerState.Instance;
    vcam = GetComponent<CinemachineFreeLook>();
    waterOrbitTop.m_Height = topRig.x;
    waterOrbitTop.m_Radius = topRig.y;
    waterOrbitMid.m_Height = midRig.x;
    waterOrbitMid.m_Radius = midRig.y;
    waterOrbitBot.m_Height = botRig.x;
    waterOrbitBot.m_Radius = botRig.y;
    // The defaults are the camera's orbits at Start.
    defaultOrbitTop = vcam.m_Orbits[0];
    defaultOrbitMid = vcam.m_Orbits[1];
    defaultOrbitBot = vcam.m_Orbits[2];
  }
  private void FixedUpdate()
  {
    if (playerState.currentEnvironmentState == PlayerState.playerEnvironmentState.Water)
    {
      lerpedCam = Mathf.Clamp(lerpedCam + Time.deltaTime / timeToLerp, -startTimeOffset, 1f);
    }
    else
    {
      lerpedCam = Mathf.Clamp(lerpedCam - Time.deltaTime / timeToLerp, -startTimeOffset, 1f);
    }

    SwitchCamDistance(lerpedCam);
  }

  void SwitchCamDistance(float lerpT)
  {
    vcam.m_Orbits[0].m_Height = Mathf.Lerp(defaultOrbitTop.m_Height, waterOrbitTop.m_Height, lerpT);
    vcam.m_Orbits[0].m_Radius = Mathf.Lerp(defaultOrbitTop.m_Radius, waterOrbitTop.m_Radius, lerpT);

    vcam.m_Orbits[1].m_Height = Mathf.Lerp(defaultOrbitMid.m_Height, waterOrbitMid.m_Height, lerpT);
    vcam.m_Orbits[1].m_Radius = Mathf.Lerp(defaultOrbitMid.m_Radius, waterOrbitMid.m_Radius, lerpT);

    vcam.m_Orbits[2].m_Height = Mathf.Lerp(defaultOrbitBot.m_Height, waterOrbitBot.m_Height, lerpT);
    vcam.m_Orbits[2].m_Radius = Mathf.Lerp(defaultOrbitBot.m_Radius, waterOrbitBot.m_Radius, lerpT);
  }


}

using System.Collections;
using Cinemachine;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

/// <summary>
/// Sits on the main camera: turns the camera axes of InputManager into the live FreeLook's orbit
/// and resets, recentres or forces the plane (0) and ball (1) FreeLooks.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance { get; private set; }

    public CinemachineBrain brain;
    public CinemachineFreeLook VcamPlane;
    public CinemachineFreeLook VcamBall;

    [Header("Axis speeds (X in degrees, Y in orbit height, per second at full input)")]
    public Vector2 mouseSpeed = new Vector2(300f, 2f);
    public Vector2 padSpeed = new Vector2(180f, 1.2f);
    public float defaultYAxis = 0.5f;

    [Tooltip("When set, camera input is ignored until UnFreezeCamInputs (the intro's end calls it).")]
    public bool freezeCamInputs;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Feeds this frame's camera input to the live FreeLook; the FreeLooks that are not live get
    /// none, so they do not drift.
    /// </summary>
    void Update()
    {
        ICinemachineCamera liveCam = brain.ActiveVirtualCamera;
        float horizontal = 0f;
        float vertical = 0f;
        if (!freezeCamInputs)
        {
            float sensitivity = InputManager.Instance.cameraSensitivityOption;
            horizontal = InputManager.Instance.GetHorizontalCam() * sensitivity;
            vertical = InputManager.Instance.GetVerticalCam() * sensitivity;
            if (InputManager.Instance.cameraYInvertOption)
                vertical = -vertical;
        }

        foreach (var freeLook in new[] { VcamPlane, VcamBall })
        {
            bool isLive = (object)liveCam == freeLook;
            freeLook.m_XAxis.m_InputAxisValue = isLive ? horizontal : 0f;
            freeLook.m_YAxis.m_InputAxisValue = isLive ? vertical : 0f;
        }
    }

    /// <summary>
    /// Gives both FreeLooks the mouse or the pad axis speeds, from the last controller type.
    /// </summary>
    public void ChangeSensitivity()
    {
        Vector2 speed = InputManager.Instance.isMouse ? mouseSpeed : padSpeed;
        foreach (var freeLook in new[] { VcamPlane, VcamBall })
        {
            freeLook.m_XAxis.m_MaxSpeed = speed.x;
            freeLook.m_YAxis.m_MaxSpeed = speed.y;
        }
    }

    /// <summary>
    /// Puts the plane (0) or ball (1) FreeLook behind the player's heading.
    /// </summary>
    public void ResetCameraAngle(int index)
    {
        Vector3 forward = PlayerManager.Instance.transform.forward;
        forward.y = 0;
        (index == 0 ? VcamPlane : VcamBall).m_XAxis.Value = Vector3.SignedAngle(Vector3.forward, forward, Vector3.up);
    }

    /// <summary>
    /// Brings both FreeLooks back to the default height over time seconds (0: at once).
    /// </summary>
    public void ResetCameraAngleVertical(float time)
    {
        float planeFrom = VcamPlane.m_YAxis.Value, ballFrom = VcamBall.m_YAxis.Value;
        Blend(time, x =>
        {
            VcamPlane.m_YAxis.Value = Mathf.Lerp(planeFrom, defaultYAxis, x);
            VcamBall.m_YAxis.Value = Mathf.Lerp(ballFrom, defaultYAxis, x);
        });
    }

    /// <summary>
    /// Turns both FreeLooks to a heading in degrees around world up (0 looks along +Z) over time
    /// seconds (0: at once), so the camera of whichever form is live faces it, e.g. after a respawn.
    /// </summary>
    public void ForceCamRotation(float time, float angle)
    {
        float planeFrom = VcamPlane.m_XAxis.Value, ballFrom = VcamBall.m_XAxis.Value;
        Blend(time, x =>
        {
            VcamPlane.m_XAxis.Value = Mathf.LerpAngle(planeFrom, angle, x);
            VcamBall.m_XAxis.Value = Mathf.LerpAngle(ballFrom, angle, x);
        });
    }

    public void CameraChangeBlendTime(float time)
    {
        brain.m_DefaultBlend.m_Time = time;
    }

    public void UnFreezeCamInputs(float delay)
    {
        StartCoroutine(WaitUnFreeze(delay));
    }

    void Blend(float time, DOSetter<float> set)
    {
        if (time <= 0)
            set(1);
        else
            DOTween.To(set, 0, 1, time);
    }

    IEnumerator WaitUnFreeze(float delay)
    {
        yield return new WaitForSeconds(delay);
        freezeCamInputs = false;
    }
}

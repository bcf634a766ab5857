/*
 * While a collider on layer 8 is inside the trigger, limits the ball camera's horizontal axis to
 * 25 degrees either side of xAngle, with wrapping off. Leaving the trigger restores the full -180
 * to 180 range with wrapping on.
 */
using UnityEngine;

public class ForceCameraAngle : MonoBehaviour
{
    public float xAngle;
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 8)
        {
            ForceCamera();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            DeForceCamera();
        }
    }

    private void ForceCamera()
    {
        // For an xAngle of 200, the window is 175 to 225, which lies beyond the free range of -180
        // to 180.
        CameraManager.Instance.VcamBall.m_XAxis.m_MaxValue = xAngle + 25;
        CameraManager.Instance.VcamBall.m_XAxis.m_MinValue = xAngle - 25;
        CameraManager.Instance.VcamBall.m_XAxis.m_Wrap = false;
        if (CameraManager.Instance.VcamBall.m_XAxis.Value < CameraManager.Instance.VcamBall.m_XAxis.m_MinValue)
        {
            // An angle below the range is moved up a full turn, e.g. -160 becomes 200 when xAngle
            // is 200; an angle already in the range stays.
            CameraManager.Instance.VcamBall.m_XAxis.Value = 360 + CameraManager.Instance.VcamBall.m_XAxis.Value;
        }
    }

    private void DeForceCamera()
    {
        // These limits replace whatever the camera had before entering; they are fixed values, not
        // a saved copy.
        CameraManager.Instance.VcamBall.m_XAxis.m_MaxValue = 180;
        CameraManager.Instance.VcamBall.m_XAxis.m_MinValue =-180;
        CameraManager.Instance.VcamBall.m_XAxis.m_Wrap = true;
    }
}

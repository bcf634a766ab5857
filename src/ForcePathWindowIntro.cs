/*
 * Pulls a layer-8 body that enters the trigger along a Bezier spline while slowing it down. On
 * entry it records the current velocity, sets the main camera brain's default blend to 2.6 seconds
 * and disables GroundWindEffect. Each fixed step eases rotation toward the tangent and position
 * toward the nearest spline point, and scales velocity down from the entry velocity as t grows.
 */
using BezierSolution;
using Cinemachine;
using UnityEngine;

public class ForcePathWindowIntro : MonoBehaviour
{
    public BezierSpline spline;
    bool isDo;
    PlayerManager player;
    Vector3 oriVel = Vector3.zero;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8 && !isDo)
        {
            player = PlayerManager.Instance;
            isDo = true;
            oriVel = player.rb.velocity;
            GameManager.Instance.mainCamera
                .GetComponent<CinemachineBrain>()
                .m_DefaultBlend.m_Time = 2.6f;
            GroundWindEffect.Instance.enabled = false;
        }
    }

    private void FixedUpdate()
    {
        if (isDo)
        {
            float t = 0;
            
            Vector3 sPos = spline.FindNearestPointTo(player.rb.position, out t);
            Vector3 sSpeed = spline.GetTangent(t).normalized;
         
            player.rb.rotation = Quaternion.Slerp(player.rb.rotation, Quaternion.LookRotation(sSpeed,player.rb.transform.up), 0.1f);
            // Position, not velocity, carries the body along the curve, closing 1.85% of the gap
            // each step.
            player.rb.position = Vector3.Lerp(player.rb.position, sPos, 0.0185f);
            if (t >= 0.99f)
            {
                isDo = false;
            }

            // Runs even on the step that cleared isDo. With t at 0.5 the weight is about 0.159, so
            // about 84% of the entry velocity remains; with t at 0.99 it is about 0.974.
            player.rb.velocity = 
                Vector3.Lerp(oriVel, Vector3.one * 0.05f, Mathf.Pow(t, 2.65f));
        }
    }


}

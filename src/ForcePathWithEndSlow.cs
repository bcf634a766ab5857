/*
 * A trigger that combines the spline pull of ForcePath with the slowdown of ForcePathWindowIntro.
 * When a layer-8 collider enters, it records velocity, turns a ball-form player into the plane
 * form after a forced jump and a 500 ms wait, and removes the MeshesDeformation and PaperShapeKey
 * components from GameManager.pM. It also sets the camera brain's default blend to 2.6 seconds and
 * disables GroundWindEffect. Each fixed step then eases the rigidbody toward the spline and slows
 * it from the entry velocity along a t^2.65 curve.
 */
using System;
using System.Threading.Tasks;
using BezierSolution;
using Cinemachine;
using UnityEngine;

public class ForcePathWithEndSlow : MonoBehaviour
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
            // The entry velocity is the start value for the slowdown, so it must be captured
            // before any later step changes it.
            oriVel = player.rb.velocity;
            if (PlayerState.Instance.currentState == PlayerState.playerTransformationState.Ball)
            {
                TransformToPlane();
            }
            // Nothing here adds these components back when the path ends.
            Destroy(GameManager.Instance.pM.GetComponent<MeshesDeformation>());
            Destroy(GameManager.Instance.pM.GetComponent<PaperShapeKey>());
            GameManager.Instance.mainCamera
                .GetComponent<CinemachineBrain>()
                .m_DefaultBlend.m_Time = 2.6f;
            GroundWindEffect.Instance.enabled = false;
        }
    }
    
    private async void TransformToPlane()
    {
        PlayerManager.Instance.pMBall.ForceJump();
        // Runs alongside FixedUpdate, so the spline pull starts before the plane transformation.
        await Task.Delay(500);
        PlayerManager.Instance.TransformToPlane(1);
    }
    
    private void FixedUpdate()
    {
        if (isDo)
        {
            float t = 0;
            
            Vector3 sPos = spline.FindNearestPointTo(player.rb.position, out t);
            Vector3 sSpeed = spline.GetTangent(t).normalized;
         
            player.rb.rotation = Quaternion.Slerp(player.rb.rotation, Quaternion.LookRotation(sSpeed,player.rb.transform.up), 0.1f);
            // Closes 1.75% of the gap to the nearest spline point each step.
            player.rb.position = Vector3.Lerp(player.rb.position, sPos, 0.0175f);
            if (t >= 0.99f)
            {
                isDo = false;
            }

            // Overwrites velocity every step: at t 0.5, about 84% of the entry velocity remains,
            // and at t 0.99 about 2.6% remains.
            player.rb.velocity = 
                Vector3.Lerp(oriVel, Vector3.one * 0.05f, Mathf.Pow(t, 2.65f));
        }
    }
}

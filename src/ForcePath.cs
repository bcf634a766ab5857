/*
 * A trigger that takes over the player's rigidbody when a layer-8 collider enters, and pulls it
 * along a Bezier spline. A player in ball form is forced to jump and, half a second later, turned
 * into the plane form. Each fixed step eases rotation toward the spline tangent, velocity toward
 * 30 units per second along it, and position toward the nearest spline point. It stops once the
 * nearest point reaches t 0.99.
 */
using System;
using System.Threading.Tasks;
using BezierSolution;
using UnityEngine;

public class ForcePath : MonoBehaviour
{
    public BezierSpline spline;
    bool isDo;
    PlayerManager player;
    
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8 && !isDo)
        {
            player = PlayerManager.Instance;
            // isDo returns to false when the path ends, so entering again later runs the path
            // again.
            isDo = true;
            if (PlayerState.Instance.currentState == PlayerState.playerTransformationState.Ball)
            {
                TransformToPlane();
            }
        }
    }

    private async void TransformToPlane()
    {
        PlayerManager.Instance.pMBall.ForceJump();
        // Because the method is async void, steering in FixedUpdate goes on during the delay.
        await Task.Delay(500);
        PlayerManager.Instance.TransformToPlane(1);
    }

    private void FixedUpdate()
    {
        if (isDo)
        {
            float t = 0;
            
            // t is the normalized position (0 to 1) along the spline of the point nearest the
            // player.
            Vector3 sPos = spline.FindNearestPointTo(player.rb.position, out t);
            Vector3 sSpeed = spline.GetTangent(t).normalized;
         
            player.rb.rotation = Quaternion.Slerp(player.rb.rotation, Quaternion.LookRotation(sSpeed,player.rb.transform.up), 0.25f);
            // Each step closes 2.5% of the gap: with velocity at zero, the first step gives 0.75
            // along the tangent.
            player.rb.velocity = Vector3.Lerp(player.rb.velocity, sSpeed * 30, 0.025f);
            player.rb.position = Vector3.Lerp(player.rb.position, sPos, 0.025f);
            if (t >= 0.99f)
            {
                isDo = false;
            }
        }
    }
}

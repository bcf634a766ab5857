using System.Collections;
using BezierSolution;
using UnityEngine;

/// <summary>
/// Steers the player's rotation and velocity towards a spline once the player is within 100 units
/// of it.
/// </summary>
public class RedLine : MonoBehaviour
{
    public BezierSpline spline;
    public bool gradientShow = true;
    public float pathFidelityMultiplier = 0.5f;

    Rigidbody playerRb;
    public ParticleSystem pS;
    Material psMat;

    bool isPlayerNear;

    void Start()
    {
        playerRb = PlayerManager.Instance.rb;

        StartCoroutine(NearCheck());
        
        psMat = gameObject.GetComponent<ParticleSystemRenderer>().material;

        if (gradientShow)
        {
            // The gradient axis runs from the spline's start to its end, so a curved spline's
            // shape is not reflected.
            psMat.SetVector("_WorldAxis", (Vector4)(spline.GetPoint(1) - spline.GetPoint(0)).normalized);
            psMat.SetFloat("isGradientShow", 1f);
        }
        else
        {
            psMat.SetFloat("isGradientShow", 0f);
        }
    }

    void FixedUpdate()
    {
        if(isPlayerNear)
            FollowPath();
    }

    void FollowPath()
    {
        float closerPointT, closerPointT2;
        
        float distanceToSpline = DistanceToSpline(); // Distance between player and Spline
        spline.FindNearestPointTo(playerRb.position, out closerPointT); // Position of Nearest Point in Spline, represented in Percentage

        Vector3 tangent = spline.GetTangent(closerPointT).normalized; // Normalized direction of Closest Point in Spline
        float speed = playerRb.velocity.magnitude; // Player actual speed
        Vector3 nextPos = spline.FindNearestPointTo(playerRb.position + playerRb.velocity.normalized * 7, out closerPointT2) - playerRb.position; // Direction of position 7 units ahead on Spline
        Vector3 nextPosDirNormalized = nextPos.normalized;

        // When the player travels against the spline's direction, the tangent is flipped and the
        // look-ahead t is mirrored, so the 0.95 end check below still means "near the end in the
        // direction of travel".
        if (Vector3.Angle(playerRb.velocity.normalized, tangent) > 90) // Gets the opposite side of the Line if direction is opposite of player direction
        {
            tangent = -tangent;
            closerPointT2 = 1 - closerPointT2;
        }
        
        // This is measured after the flip, so it rejects any heading more than 40° off the line.
        if(Vector3.Angle(playerRb.velocity.normalized, tangent) > 40) // Return if there is a perpendicular direction from player and closest point in Spline, so player don't get stuck
        {
            return;
        }

        // Lerp clamps its input, so the pull weight is 1 on the line, 0.5 at 4 units and 0 from 8
        // units. It drops below 0.01 at about 7.92 units.
        float closerPointLerp = Mathf.Lerp(1, 0, distanceToSpline / 8);

        if (closerPointLerp < 0.01f)
        {
            return;
        }

        // Steering stops over the last 5% of the spline in the direction of travel and below speed
        // 5.
        if (closerPointT2 < 0.95f) // NORMAL MOVEMENT
        {
            if (playerRb.velocity.magnitude > 5)
            {
                playerRb.rotation = Quaternion.Slerp(playerRb.rotation, Quaternion.LookRotation(Vector3.Lerp(nextPosDirNormalized, tangent, 0.25f), playerRb.transform.up), (0.1f * pathFidelityMultiplier) * closerPointLerp);
            
                // The direction is blended by at most 1% per step times pathFidelityMultiplier,
                // and speed is kept with a small added boost of up to 0.05.
                playerRb.velocity = Vector3.Lerp(playerRb.velocity.normalized, nextPosDirNormalized,(0.01f * pathFidelityMultiplier) * closerPointLerp) * (speed + 0.05f * closerPointLerp);
            }
        }
    }

    float DistanceToSpline()
    {
        float closerPointT;
        Vector3 closerPoint = spline.FindNearestPointTo(playerRb.position, out closerPointT);
        
        return Vector3.Distance(closerPoint, playerRb.position);
    }

    /// <summary>
    /// Checks once per second so the spline search is not run every physics step while the player
    /// is far away.
    /// </summary>
    IEnumerator NearCheck()
    {
        WaitForSeconds wait = new WaitForSeconds(1f);
        while (true)
        {
            yield return wait;
            if (DistanceToSpline() < 100f)
            {
                isPlayerNear = true;
            }
            else
            {
                isPlayerNear = false;
            }
        }
    }
}

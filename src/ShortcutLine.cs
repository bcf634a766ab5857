using BezierSolution;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pulls the player's rigidbody toward this spline while it is within 100 m, bending both rotation
/// and velocity toward a point ahead on the curve.
/// </summary>
public class ShortcutLine : MonoBehaviour
{
    public float pathFidelityMultiplier = 0.5f;

    public BezierSpline spline;


    private Rigidbody playerRb;
    private Material psMat;

    public bool gradientShow = true;

    private bool isPlayerNear;

    private void Start()
    {
        playerRb = PlayerManager.Instance.rb;
        StartCoroutine(NearCheck());
        // Reading .material creates a per-renderer material instance, so the gradient settings
        // below affect only this shortcut.
        psMat = gameObject.GetComponent<ParticleSystemRenderer>().material;
        if (gradientShow)
        {
            // The gradient axis runs from the spline start to its end.
            psMat.SetVector("_WorldAxis", (spline.GetPoint(1f) - spline.GetPoint(0f)).normalized);
            psMat.SetFloat("isGradientShow", 1f);
        }
        else
        {
            psMat.SetFloat("isGradientShow", 0f);
        }
        
    }

    private void Update()
    {
        if(isPlayerNear)
        {
            FollowPath();
        }
    }

    private void FollowPath()
    {
        float placeOnSplinePos;
        float placeOnSplinePosBis;
        float idealFidelity = DistanceToSpline();

        spline.FindNearestPointTo(playerRb.position, out placeOnSplinePos); // Find a point on the spline nearby the player (position of finding is meaning)
        Vector3 tangentOnSplinePoint = spline.GetTangent(placeOnSplinePos).normalized; // Get the tangent on that point
        float velMagnitude = playerRb.velocity.magnitude; // Save the magnitude of the player's current velocity
        // Aims at the spline point nearest a spot 7 m along the current velocity. At zero velocity
        // the normalized vector is zero, so this falls back to the nearest point to the player.
        Vector3 directionToBezierInFront = (spline.FindNearestPointTo(playerRb.position + playerRb.velocity.normalized * 7, out placeOnSplinePosBis) - playerRb.position).normalized; // Creating a spline pos 7 m in front of the player, and getting the direction from the player to that point
        
        //The angle between the velocity and the tangent point is too great - abort
        
        if (Vector3.Angle(playerRb.velocity.normalized, tangentOnSplinePoint) > 90)
        {
            return;
        }

        // Fidelity fades with distance from the spline: full at 3 m, zero at 13 m. Example: 8 m
        // gives Lerp(1,0,0.5) = 0.5. Mathf.Lerp clamps, so anything closer than 3 m stays at 1.
        float multiplierFidelity = Mathf.Lerp(1, 0, (idealFidelity-3)/10);
        
        //We're too far away to change the player's direction - abort
        
        if (multiplierFidelity < 0.01f)
        {
            return;
        }

        
        //First check is to know if we are on the not last part of the spline - go in bezier direction
        
        if (placeOnSplinePosBis < 0.95)
        {

            // rotation

            playerRb.rotation = Quaternion.Slerp(playerRb.rotation, Quaternion.LookRotation(Vector3.Lerp(directionToBezierInFront, tangentOnSplinePoint, 0.25f), transform.up), 0.1f * pathFidelityMultiplier * multiplierFidelity);

            // velocity

            if (playerRb.velocity.magnitude < 40)
            {
                // Below 40 speed a unit vector toward the target is added each frame, which gives
                // slow players a small push along the path.
                playerRb.velocity = Vector3.Lerp(playerRb.velocity.normalized, directionToBezierInFront.normalized * 1, 0.01f * pathFidelityMultiplier * multiplierFidelity + 1 * multiplierFidelity) * velMagnitude + directionToBezierInFront.normalized;
            }
            else
            {
                playerRb.velocity = Vector3.Lerp(playerRb.velocity.normalized, directionToBezierInFront.normalized * 1, 0.01f * pathFidelityMultiplier * multiplierFidelity + 1 * multiplierFidelity) * velMagnitude;
            }
            
            

        }

    }

    private float DistanceToSpline()
    {
        float findingPlace;
        return Vector3.Distance(spline.FindNearestPointTo(playerRb.position, out findingPlace), playerRb.position);
    }

    /// <summary>
    /// Polls once per second rather than every frame, because FindNearestPointTo is costly.
    /// isPlayerNear can lag the player by up to a second.
    /// </summary>
    IEnumerator NearCheck()
    {
        while(true)
        {
            yield return new WaitForSeconds(1);
            if(DistanceToSpline() < 100)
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

/*
 * Steers the PlayerManager rigidbody along a Bezier spline during each physics step in which it
 * stays inside this trigger, using the same flag handoff as AirPusher. FollowPath finds the
 * nearest spline point, looks ahead to the spline point nearest a spot 7 units along the current
 * heading, and blends rotation, velocity direction and position toward the path.
 */
using BezierSolution;
using UnityEngine;

public class ParkourPath : MonoBehaviour
{
    public BezierSpline spline;

    private bool isFollow;
    private Rigidbody playerRb;
    public float pathFidelityMultiplier = 0.5f;
    void Start()
    {
        playerRb = PlayerManager.Instance.rb;
    }

    void OnTriggerStay(Collider other)
    {
        if (other.transform.gameObject.layer == 8)
        {
            isFollow = true;
        }
    }

    void FixedUpdate()
    {
        if (isFollow)
        {
            FollowPath();
            isFollow = false;
        }
    }

    void FollowPath()
    {
        float t = 0;
        float ht = 0;
        Vector3 point = spline.FindNearestPointTo(playerRb.position, out t);
        Vector3 tanPos = spline.GetTangent(t).normalized;
        float speed = playerRb.velocity.magnitude;

        // This is the offset from the body to the spline point nearest a spot 7 units ahead along
        // the current velocity.
        Vector3 headPosition = spline.FindNearestPointTo(playerRb.position + playerRb.velocity.normalized * 7f, out ht) - playerRb.position;
        Vector3 predictDir = headPosition.normalized;

        // The tangent follows the spline's parameter direction, so it is flipped to match travel
        // in either direction.
        if (Vector3.Angle(playerRb.velocity.normalized, tanPos) > 90)
        {
            tanPos = -tanPos;
        }
        // If the heading is more than 30 degrees off the path, the body is left alone for this
        // step.
        if (Vector3.Angle(playerRb.velocity.normalized, tanPos) > 30)
        {
            return;
        }
        // No steering is applied near the spline's end (t of 0.95 or more) or at speeds of 15 or
        // below.
        if (t < 0.95f)
        {
            if (playerRb.velocity.magnitude > 15f)
            {
                // With the default multiplier of 0.5, the rotation moves 0.05 of the way toward
                // the blended direction each step.
                playerRb.rotation = Quaternion.Slerp(playerRb.rotation, Quaternion.LookRotation(Vector3.Lerp(predictDir, tanPos, 0.25f), transform.up), pathFidelityMultiplier * 0.1f);
                // Only the direction is blended, at 0.0125 per step by default, and the result is
                // then multiplied by the saved speed.
                playerRb.velocity = Vector3.Lerp(playerRb.velocity.normalized, predictDir.normalized, pathFidelityMultiplier * 0.025f) * speed;
                // At the default multiplier, the position is pulled 0.000875 of the way toward the
                // nearest spline point each step.
                playerRb.position = Vector3.Lerp(playerRb.position, point, pathFidelityMultiplier * 0.00175f);
            }
        }
    }
}

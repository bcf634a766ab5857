/*
 * Gives a gentler spline follow to the PlayerManager rigidbody while it stays inside this trigger.
 * Unlike ParkourPath, it applies no angle or speed limit and does not rotate the body. It only
 * nudges velocity and position in each physics step in which the trigger is occupied.
 */
using BezierSolution;
using UnityEngine;

public class ParkourPathBall : MonoBehaviour
{
    public BezierSpline spline;

    private bool isFollow;
    private Rigidbody playerRb;
    public float pathFidelityMultiplierVel = 0.5f;
    public float pathFidelityMultiplierPos = 0.5f;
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

        Vector3 headPosition = spline.FindNearestPointTo(playerRb.position + playerRb.velocity.normalized * 7f, out ht) - playerRb.position;
        Vector3 predictDir = headPosition.normalized;

        if (Vector3.Angle(playerRb.velocity.normalized, tanPos) > 90)
        {
            tanPos = -tanPos;
        }
        // Steering stops only near the spline's end, at t of 0.95 or more.
        if (t < 0.95f)
        {
            // The target adds a tenth of the look-ahead direction to the current heading. With the
            // default of 0.5, the blend factor is 0.005, and the result is multiplied by the saved
            // speed.
            playerRb.velocity = Vector3.Lerp(playerRb.velocity.normalized, playerRb.velocity.normalized + predictDir.normalized * 0.1f, pathFidelityMultiplierVel * 0.01f) * speed;
            // At the default multiplier, the body moves 0.0005 of the way toward the nearest
            // spline point each step.
            playerRb.position = Vector3.Lerp(playerRb.position, point, pathFidelityMultiplierPos * 0.001f);
        }
    }
}

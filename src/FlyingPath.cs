/*
 * Steers the player along a Bezier spline while active. EnableFlyPath turns a ball into the plane
 * and locks plane powers. LateUpdate then pulls rotation, velocity and position toward the nearest
 * spline point every frame, harder the farther the player drifts. DisableFlyPath, which also runs
 * on disable and destroy, stops the steering, disables boids and unlocks powers. FlyingPathChanger
 * retunes pathFidelityMultiplier and pathSpeed at runtime.
 */
using BezierSolution;
using UnityEngine;

public class FlyingPath : MonoBehaviour
{
    public BezierSpline spline;
    private bool isDo;
    private PlayerManager player;
    public float pathFidelityMultiplier = 1;
    public float pathSpeed = 1;

    public bool forceNotCasual;

    // Start is called before the first frame update
    void Start()
    {
        player = PlayerManager.Instance;   
    }

    public void EnableFlyPath()
    {
        TransformToPlane();
        isDo = true;
        PlayerManager.Instance.pMPlane.lockedPowers = true;
    }

    public void DisableFlyPath()
    {
        isDo = false;
        BoidManager.Instance.DisableBoids();
        PlayerManager.Instance.pMPlane.lockedPowers = false;
    }

    private void OnDisable()
    {
        DisableFlyPath();
    }

    private void OnDestroy()
    {
        DisableFlyPath();
    }

    private async void TransformToPlane()
    {
        if(PlayerState.Instance.currentState == PlayerState.playerTransformationState.Ball)
        {
            // Only the ball state is handled: the ball jumps, waits 100 ms, then becomes the
            // plane. Any other state is left as it is.
            PlayerManager.Instance.pMBall.ForceJump();
            await System.Threading.Tasks.Task.Delay(100);
            PlayerManager.Instance.TransformToPlane(1);
        }
    }

    private void LateUpdate()
    {
        if(isDo)
        {
            float t = 0;
            Vector3 nsPoint = spline.FindNearestPointTo(player.rb.position, out t);
            Vector3 tangent = spline.GetTangent(t).normalized;

            float dist = Vector3.Distance(player.rb.position, nsPoint);
            // 30 * 30 / 15 is integer math giving 60, and Lerp clamps, so distParam rises from 1
            // on the spline to 18 at about 7.75 units away. At a distance of 5 it is about 8.1.
            float distParam = Mathf.Lerp(1f, 18f, Mathf.Pow(dist, 2f) / (30 * 30 / 15));

            player.rb.rotation = Quaternion.Slerp(player.rb.rotation, Quaternion.LookRotation(tangent, player.rb.transform.up), 1 * pathFidelityMultiplier * Time.deltaTime * distParam);
            // The target speed is 80 units per second along the tangent, scaled by pathSpeed.
            player.rb.velocity = Vector3.Lerp(player.rb.velocity, tangent * 80 * pathSpeed, 1 * pathFidelityMultiplier * Time.deltaTime*distParam);
            // The pull toward the spline is tiny because of the 0.00015 factor, and it is written
            // to the transform rather than through the rigidbody.
            player.transform.position = Vector3.Lerp(player.rb.position, nsPoint, 0.00015f * pathFidelityMultiplier * distParam * Time.deltaTime);
            
        }
    }
}

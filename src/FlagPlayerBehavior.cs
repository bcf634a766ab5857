/*
 * Keeps the player's rigidbody riding flag surfaces on physics layer 19, using two raycasts each
 * physics step. An upward ray from colUpPos detects a flag above the body and pushes the body down
 * when it sits just beneath it. A downward ray from colPos picks the flag underneath, marks it in
 * use and sets the environment state. It also counts time on the flag and, near the surface,
 * lifts, steers and pulls the body toward a height yOffset above it. Both ray origins are
 * recomputed from the body position each step for use on the next step.
 */
using UnityEngine;

public class FlagPlayerBehavior : MonoBehaviour
{
    Rigidbody rb;
    Vector3 colPos = Vector3.zero;
    Vector3 colUpPos = Vector3.zero;
    string oldFlagName,oldFlagUpName;
    RedFlagPosition flagPosition, flagUpPosition;

    PlayerState playerState;
    public float yOffset = 2f;
    float timeOnFlag=0;
    void Start()
    {
        rb = PlayerManager.Instance.rb;
        playerState = PlayerState.Instance;
    }


    public void FixedUpdate()
    {

        float castLength = 200f;
        RaycastHit hit;
        QueryTriggerInteraction trigger = QueryTriggerInteraction.Collide;
        // The mask covers only layer 19, and the rays hit triggers too.
        int layer = (1 << 19);

        // On the first step colUpPos and colPos are zero, so both rays start at the world origin.
        if (Physics.Raycast(colUpPos, Vector3.up, out hit, castLength, layer,trigger))
        {
            // The RedFlagPosition lookup is redone only when the name of the hit object changes.
            if (oldFlagUpName != hit.transform.name)
            {
                oldFlagUpName = hit.transform.name;
                flagUpPosition = hit.transform.gameObject.GetComponent<RedFlagPosition>();
            }

            Vector3 offset = flagUpPosition.CheckPosition(hit.point);

            Vector3 hitPos = new Vector3(hit.point.x, hit.point.y + yOffset, hit.point.z);
            

            colUpPos = rb.position - (Vector3.up * -offset.y);

            float yDif = rb.position.y - (hitPos.y + offset.y);

            // yDif is negative when the body is below the target height. Between -2 and -1.5 the
            // body gets a 3 m/s downward kick, and between -1.5 and -1 a 10 m/s one.
            if (yDif < -1.5f && yDif > -2f)
            {
                rb.AddForce(Vector3.down * 3f, ForceMode.VelocityChange);
            }
            else if (yDif < -1f && yDif >= -1.5f)
            {
                rb.AddForce(Vector3.down * 10f, ForceMode.VelocityChange);
            }

            float yDifReal = flagUpPosition.CheckPosition(rb.position - offset).y;
            Vector3 REALhitPosition = new Vector3(rb.position.x, yOffset + hit.point.y + yDifReal, rb.position.z);
            Debug.DrawLine(rb.position, REALhitPosition, Color.blue,0.1f);
        }
        else
        {
            colUpPos = rb.position;
            // The downward ray below runs afterwards and can still overwrite this state with Flag.
            playerState.currentEnvironmentState = PlayerState.playerEnvironmentState.Regular;
        }


        if (Physics.Raycast(colPos, Vector3.down, out hit, castLength, layer,trigger))
        {

            if (oldFlagName != hit.transform.name)
            {
                // Only the flag currently underneath keeps isBeingUsed set.
                if(flagPosition != null) flagPosition.isBeingUsed = false;
                oldFlagName = hit.transform.name;
                flagPosition = hit.transform.gameObject.GetComponent<RedFlagPosition>();
                flagPosition.isBeingUsed = true;
            }

            Vector3 offset = flagPosition.CheckPosition(hit.point);


            colPos = rb.position - (Vector3.up * offset.y) + Vector3.up * 0.25f;
            
            Debug.DrawRay(colPos,Vector3.down,Color.red,1f);


            // The body counts as on the flag while it is below a point one unit above the surface
            // height at its position.
            if(hit.point.y + flagPosition.CheckPosition(rb.position - offset).y + 1f> rb.position.y)
            {
                playerState.currentEnvironmentState = PlayerState.playerEnvironmentState.Flag;
                // The timer rises at 2 per second, so half a second of contact reaches 1. The 1.01
                // cap lets it pass the > 1 test.
                timeOnFlag = Mathf.Clamp(timeOnFlag + Time.deltaTime/0.5f,0,1.01f);
                


                if(timeOnFlag>1)
                {
                    // Becomes a ball only from the plane form, and the check repeats every step
                    // while timeOnFlag stays above 1.
                    if (playerState.currentState == PlayerState.playerTransformationState.Plane)
                    {
                        PlayerManager.Instance.TransformToBall();
                    }
                }

            }
            else
            {
                playerState.currentEnvironmentState = PlayerState.playerEnvironmentState.Regular;
                timeOnFlag = Mathf.Clamp(timeOnFlag - Time.deltaTime/0.5f,0,1.01f);
            }
            
            

            // This block runs only while the body is below yOffset above the surface.
            if (yOffset + hit.point.y + flagPosition.CheckPosition(rb.position - offset).y > rb.position.y)
            {
                Vector3 hitPos = new Vector3(hit.point.x + offset.x, hit.point.y + offset.y+ yOffset, hit.point.z + offset.z);

                float pointsDis = Vector3.Distance(hitPos, rb.position);
                // Lift grows with distance from the target point: at 3 units away t is 0.5 and
                // YForce is about 10.0. Lerp clamps t, so a distance of 6 or more gives 20.
                float YForce = Mathf.Lerp(0.03f,20,pointsDis/6);

                // Velocity is capped to ±15 horizontally and ±10 vertically before the forces are
                // added.
                rb.velocity = new Vector3(Mathf.Clamp(rb.velocity.x,-15,15),Mathf.Clamp(rb.velocity.y, -10, 10),Mathf.Clamp(rb.velocity.z,-15,15));

                if(flagPosition != null && flagPosition.bezier!=null)
                {
                    Vector3 pointDir = flagPosition.GetBezierPoint(rb.position);
                    

                    // This pulls the body horizontally toward the curve point, with the vertical
                    // part dropped.
                    Vector3 bezierDir = new Vector3(pointDir.x- rb.position.x , 0, pointDir.z- rb.position.z);

                    rb.AddForce(bezierDir * 3 , ForceMode.Force);
                }

                rb.AddForce(new Vector3(0, 1f, 0) * 10 * YForce, ForceMode.Force);

                rb.AddForce(new Vector3(offset.x,0,offset.z)*2, ForceMode.Force);
                float yDifReal = flagPosition.CheckPosition(rb.position - offset).y;
                // The body moves halfway to the target height each step instead of jumping to it.
                rb.position  = Vector3.Lerp(rb.position,new Vector3(rb.position.x, yOffset + hit.point.y + yDifReal, rb.position.z),0.5f);
            
            }

        }
        else
        {
            colPos = rb.position + Vector3.up * 0.25f;
            playerState.currentEnvironmentState = PlayerState.playerEnvironmentState.Regular;
        }
    }
}

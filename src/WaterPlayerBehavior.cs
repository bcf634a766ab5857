/*
 * Each physics step, a ray cast down onto layer 4 triggers finds the water under the player,
 * tracks how long the player has been submerged and pushes the rigidbody back toward the wave
 * surface. Time in water rises twice as fast as it falls. Past 1 it marks drowning and turns a
 * plane into a ball, and at 6 it ends the game. SinkManager runs after the float logic and feeds
 * the drowning effect, and WaitReset turns the behaviour back on one real-time second after game
 * over.
 */
using System.Collections;
using Unity.Mathematics;
using UnityEngine;

public class WaterPlayerBehavior : MonoBehaviour
{
    private Rigidbody rb;
    private string oldWaterName;
    private WaterPositionY waterPosition;
    private PlayerState playerState;
    [HideInInspector]
    public float timeInWater;
    private float sinkLerp;
    private bool isOn = true;
    public static WaterPlayerBehavior Instance {get; private set;}
    private void Awake()
    {
        Instance = this;
    }
    
    void Start()
    {
        rb = PlayerManager.Instance.rb;
        playerState = PlayerState.Instance;
    }
    

    public void FixedUpdate()
    {
        // The drowning flag is refreshed even while isOn is false, so it follows the last stored
        // timeInWater.
        if (timeInWater > 1)
        {
            PlayerManager.Instance.isDrowning = true;
        }
        else
        {
            PlayerManager.Instance.isDrowning = false;
        }
        if(!isOn)
            return;

        float raycastLength = 200;
        RaycastHit hit;
        QueryTriggerInteraction query = QueryTriggerInteraction.Collide;
        int layerMask = 1 << 4;

        Vector3 floatForce = new Vector3(0, 1, 0);
        
        // The ray starts 60 units above the body and reaches 200 down, so water surfaces from 60
        // above to 140 below the player are found.
        if (Physics.Raycast(rb.position + Vector3.up * 60, -Vector3.up, out hit, raycastLength, layerMask, query))
        {
            // The WaterPositionY component is looked up again only when the hit object's name
            // changes.
            if (oldWaterName != hit.transform.name)
            {
                oldWaterName = hit.transform.name;
                waterPosition = hit.transform.gameObject.GetComponent<WaterPositionY>();
            }
            var waterPos = waterPosition.CheckPosition(hit.point);

            // Counts as in water up to 1 unit above the wave height. timeInWater then gains 2 per
            // second, so half a second of contact reaches 1.
            if (1 + hit.point.y + waterPosition.CheckPosition(rb.position - waterPos).y > rb.position.y)
            {
                playerState.currentEnvironmentState = PlayerState.playerEnvironmentState.Water;
                timeInWater = Mathf.Clamp(timeInWater + Time.deltaTime / 0.5f, 0, 10);
                if (timeInWater > 1 && playerState.currentState == PlayerState.playerTransformationState.Plane)
                {
                    PlayerManager.Instance.TransformToBall();
                }
            }
            else
            {
                playerState.currentEnvironmentState = PlayerState.playerEnvironmentState.Regular;
                timeInWater = Mathf.Clamp(timeInWater - Time.deltaTime / 1, 0, 10);
            }

            // With no 1-unit margin, the forces below apply only when the body is actually under
            // the wave height.
            if (0 + hit.point.y + waterPosition.CheckPosition(rb.position - waterPos).y > rb.position.y)
            {

                
                var surfacePoint = new Vector3(hit.point.x + waterPos.x, hit.point.y + waterPos.y, hit.point.z + waterPos.z);
                var dist = Vector3.Distance(surfacePoint, rb.position);
                // Grows from 0.03 at the surface to 20 at 6 units deep. Lerp clamps anything
                // deeper to 20.
                var effectForce = Mathf.Lerp(0.03f, 20, dist / 6);
                
                rb.velocity = new Vector3(Mathf.Clamp(rb.velocity.x, -15, 15), Mathf.Clamp(rb.velocity.y, -10, 10), Mathf.Clamp(rb.velocity.z, -15, 15));
                var reBounceForce = ((surfacePoint - rb.transform.position).normalized * 20) * effectForce;
                reBounceForce = new Vector3(reBounceForce.x * 0.03f, reBounceForce.y * 2.75f, reBounceForce.z * 0.03f);
                
                rb.AddForce(floatForce * 10 * effectForce, ForceMode.Force);
                rb.AddForce(new Vector3(-1, 0, -1.3f) * 20, ForceMode.Force);
                rb.AddForce(new Vector3(waterPos.x, 0, waterPos.z) * 4, ForceMode.Force);
                // Closes 30% of the vertical gap to the wave surface each step.
                rb.position = Vector3.Lerp(rb.position, new Vector3(rb.position.x, hit.point.y + waterPosition.CheckPosition(rb.position - waterPos).y, rb.position.z), 0.3f);

            }

        }

        SinkManager();
    }

    private void SinkManager()
    {
        sinkLerp = 0;
        if(timeInWater >= 1)
            DrowningPost.Instance.drowningLerp = Mathf.Lerp(0, 1, (timeInWater - 1)/ 5);
        else
            DrowningPost.Instance.drowningLerp = 0;

        if (timeInWater >= 6)
        {
            // With isOn false, FixedUpdate returns early, so SinkManager is not called again and
            // game over fires once.
            isOn = false;
            GameOverManager.Instance.DrawningOver();
            StartCoroutine(WaitReset());
        }
    }

    private IEnumerator WaitReset()
    {
        // Unscaled time, so the wait still ends if the time scale is changed.
        yield return new WaitForSecondsRealtime(1);
        isOn = true;
        
    }
}

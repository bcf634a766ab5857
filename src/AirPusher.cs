/*
 * Pushes the rigidbody taken from PlayerManager.Instance along this object's forward direction,
 * tilted by windOffset, while a layer 8 collider stays inside this trigger. OnTriggerStay raises a
 * flag, and FixedUpdate uses it once and clears it, so the push ends within one physics step of
 * the collider leaving.
 */
using UnityEngine;

public class AirPusher : MonoBehaviour
{
    public float forceMultiplier = 1f;
    private bool isPushing;
    private Rigidbody rb;
    public Vector3 windOffset;
    public Transform startPos;

    void Start()
    {
        rb = PlayerManager.Instance.rb;
    }

    void OnDrawGizmos()
    {
        if (rb == null)
        {
            return;
        }
    }

    void FixedUpdate()
    {
        if (isPushing)
        {
            if (startPos == null)
            {
                rb.AddForce((transform.forward + windOffset).normalized * forceMultiplier * 1.5f, ForceMode.Acceleration);

            }
            else
            {
                float distance = Vector3.Distance(rb.position, startPos.position);
                // Mathf.Lerp clamps t, so the scale is 1 within 10 units of startPos and falls to
                // 0.25 at 30 units and beyond. At 20 units, t = 0.5 gives 0.625.
                float value = Mathf.Lerp(1f, 0.25f, (distance - 10) / 20f);
                rb.AddForce((transform.forward + windOffset).normalized * forceMultiplier * value, ForceMode.Acceleration);

            }


            // Each push depends on OnTriggerStay setting the flag again before the next physics
            // step.
            isPushing = false;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.transform.gameObject.layer == 8)
        {
            isPushing = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.transform.gameObject.layer == 8)
        {
            isPushing = false;
        }
    }
}

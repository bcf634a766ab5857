/*
 * Adds an acceleration of windOffset times forceMultiplier to the PlayerManager rigidbody in each
 * physics step while a layer 8 collider stays inside this trigger. It uses the same flag handoff
 * between OnTriggerStay and FixedUpdate as AirPusher.
 */
using UnityEngine;

public class AirPusherWithDirection : MonoBehaviour
{
    public float forceMultiplier = 1f;
    private bool isPushing;
    private Rigidbody rb;
    public Vector3 windOffset;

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
            // windOffset is not normalized, so its length sets the strength together with
            // forceMultiplier.
            rb.AddForce(windOffset * forceMultiplier, ForceMode.Acceleration);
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

/*
 * Pushes a Rigidbody away from nearby surfaces on every physics step, using three raycasts from
 * this transform. The ray mostly pointing down gives lift and forward push near ground or water,
 * and the other two shove the body away from what they hit. Water hits on layer 4 are
 * height-corrected through a WaterPositionY component before distance is measured. Force strength
 * fades with hit distance and, for the downward ray, also scales with the player's speed and an
 * upgrade multiplier.
 */
using UnityEngine;

public class RaycastAirFlow : MonoBehaviour
{

    public Rigidbody rb;
    WaterPositionY waterPosition;
    public float distanceRay = 4;

    Vector3 directionRayDown = Vector3.down;
    Vector3 directionRayUp = Vector3.up;
    Vector3 directionRayLeft = Vector3.left;
    Vector3 directionRayRight = Vector3.right;
    private void FixedUpdate()
    {
        directionRayDown = Vector3.down * 0.3f - transform.up;
        directionRayUp = Vector3.up * 0.3f + transform.up;
        directionRayLeft = Vector3.left * 0.3f + transform.forward;
        directionRayRight = Vector3.right * 0.3f - transform.forward;
        RaycastHit hit;

        // Hits on layers 0, 4 and 19 only.
        int layerMask = (1 << 19) + (1 << 4) + (1 << 0);

        // The downward ray reaches 1.65 times distanceRay and also counts trigger colliders; the
        // other two rays ignore triggers.
        var distRay = distanceRay * 1.65f;

        if (Physics.Raycast(transform.position, directionRayDown, out hit, distRay, layerMask, QueryTriggerInteraction.Collide))
        {
            if (hit.transform.gameObject.layer == 4)
            {
                // Cached from the first water hit and reused on later hits.
                if (waterPosition == null)
                {
                    waterPosition = hit.transform.gameObject.GetComponent<WaterPositionY>();
                }
                // The y of CheckPosition is added to the hit height, and the distance is
                // recomputed from the raised point.
                float casualY = waterPosition.CheckPosition(hit.point).y;
                hit.point = new Vector3(hit.point.x, hit.point.y + casualY, hit.point.z);

                hit.distance = Vector3.Distance(hit.point, transform.position);
            }

            // airForce is 1 at contact and 0.25 at full range. airForceRot stays 0 until 2 units
            // away. speedUpmult is 0 at 10 m/s or less and 1 at 25 m/s or more.
            float airForce = Mathf.Lerp(1, 0.25f, hit.distance / (distRay));
            float airForceRot = Mathf.Lerp(0, 0.5f, (hit.distance - 2) / (distRay));
            float speedUpmult = Mathf.Lerp(0, 1, (PlayerManager.Instance.rb.velocity.magnitude - 10) / 15);

            // The sign of the forward direction projected on the surface picks the branch below:
            // positive means the nose climbs relative to the surface.
            var rollVector = Vector3.ProjectOnPlane(rb.transform.forward, hit.normal);

            var normal = hit.normal;
            var flyDirection = Vector3.ProjectOnPlane(rb.velocity, normal);
            flyDirection.Normalize();

            // Maps the upgrade value to between 0.4 and 0.5.
            float upgradeMult = Mathf.Lerp(0.4f, 0.5f, UpgradeManager.Instance.planeDistanceUpgradeMult);
            // The force is applied 10 units out along the direction from the body to this
            // transform, so it also produces torque.
            rb.AddForceAtPosition(hit.normal * 0.5f * airForce * upgradeMult * speedUpmult,
                                  transform.position + (transform.position - rb.transform.position).normalized * 10, ForceMode.Force);


            if (rollVector.y > 0)
            {
                Vector3 addedForce = (Vector3.up + flyDirection) * Mathf.Abs(rollVector.y) * 5;

                rb.AddForceAtPosition(0.5f * (addedForce + rb.transform.forward * 0.05f) *
                                      airForce * upgradeMult * speedUpmult,
                                      transform.position + (transform.position - rb.transform.position).normalized * 10, ForceMode.Force);

                // The extra lift acceleration of 3.5 fades to 0 at 70 m/s.
                float dropDistanceVelocityControl = Mathf.Lerp(1, 0, rb.velocity.magnitude / 70);

                rb.AddForce(addedForce.normalized * 3.5f * dropDistanceVelocityControl, ForceMode.Acceleration);
            }
            else
            {
                Vector3 addedForce = flyDirection * Mathf.Abs(rollVector.y) * 2.5f;

                rb.AddForce((rb.transform.forward + Vector3.up * 0.15f + addedForce) * 5f * upgradeMult * speedUpmult);
                rb.AddForceAtPosition((addedForce + rb.transform.forward * 0.15f) * airForceRot * upgradeMult * speedUpmult * 1.15f,
                                      transform.position + (transform.position - rb.transform.position).normalized * 10, ForceMode.Force);
            }
        }
        else
        {
            Debug.DrawRay(transform.position, directionRayDown * distanceRay, Color.blue);
        }


        // A hit pushes opposite the ray with a small forward part, at 20.5 on contact fading to 0
        // at distanceRay.
        if (Physics.Raycast(transform.position, directionRayLeft, out hit, distanceRay, layerMask, QueryTriggerInteraction.Ignore))
        {
            Debug.DrawRay(transform.position, directionRayLeft * distanceRay, Color.red);
            rb.AddForce((-directionRayLeft.normalized + rb.transform.forward * 0.1f) * Mathf.Lerp(20.5f, 0, hit.distance / distanceRay), ForceMode.Force);
        }
        else
        {
            Debug.DrawRay(transform.position, directionRayLeft * distanceRay, Color.blue);
        }

        if (Physics.Raycast(transform.position, directionRayRight, out hit, distanceRay, layerMask, QueryTriggerInteraction.Ignore))
        {
            Debug.DrawRay(transform.position, directionRayRight * distanceRay, Color.red);
            rb.AddForce((-directionRayRight.normalized + rb.transform.forward * 0.1f) * Mathf.Lerp(20.5f, 0, hit.distance / distanceRay), ForceMode.Force);
        }
        else
        {
            Debug.DrawRay(transform.position, directionRayRight * distanceRay, Color.blue);
        }
    }
}

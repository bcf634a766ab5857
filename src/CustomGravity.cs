/*
 * Each physics step adds Physics.gravity times gravityScale as an acceleration that ignores mass.
 * When gravityPoint is set, the force is applied at that point, which can also turn the body.
 */
using UnityEngine;

public class CustomGravity : MonoBehaviour
{

    public Rigidbody rb;
    public float gravityScale;
    public Transform gravityPoint;

    void FixedUpdate()
    {
        if(gravityPoint == null)
        {
            rb.AddForce(Physics.gravity * gravityScale, ForceMode.Acceleration);
        }
        else
        {
            rb.AddForceAtPosition(Physics.gravity * gravityScale, gravityPoint.position, ForceMode.Acceleration);
        }
        
    }
}

/*
 * While a collider on layer 8 stays inside, pushes the player's rigidbody up and slightly forward.
 * With strengthMult 1, that is an acceleration of about 70 upward and 10.5 forward.
 */
using UnityEngine;

public class EndDemoUpwind : MonoBehaviour
{
    public float strengthMult = 1;
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer != 8)
        {
            return;
        }

        PlayerManager.Instance.rb.AddForce((Vector3.up + (PlayerManager.Instance.rb.transform.forward * 0.15f)) * 70 * strengthMult, ForceMode.Acceleration);
    }
}

/*
 * Enables the camera Animator when a collider on layer 8 enters this trigger.
 */
using UnityEngine;

public class ShakeCamTrigger : MonoBehaviour
{
    public Animator animCam;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            animCam.enabled = true;
        }
    }
}

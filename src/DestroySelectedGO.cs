/*
 * Deactivates GO, without destroying it, when a collider on layer 8 enters this trigger.
 */
using UnityEngine;

public class DestroySelectedGO : MonoBehaviour
{
    public GameObject GO;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 8)
        {
            GO.SetActive(false);
        }
    }
}

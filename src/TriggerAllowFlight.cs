/*
 * The first time a layer 8 collider enters, clears the player's flyLock; later entries do nothing.
 */
using UnityEngine;

public class TriggerAllowFlight : MonoBehaviour
{
    private bool isDone = false;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8 && !isDone)
        {
            PlayerManager.Instance.flyLock = false;
            isDone = true;
        }
    }
}

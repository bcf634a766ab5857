/*
 * Fires triggerEvent when a collider on the chosen layer enters this trigger; with onlyOnce set,
 * the first such entry latches it and later entries are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class GeneralTrigger : MonoBehaviour
{
    public UnityEvent triggerEvent;
    public bool onlyOnce = true;
    public int layer = 8;

    bool hasBeenActivated;

    private void OnTriggerEnter(Collider other)
    {
        if (!hasBeenActivated)
        {
            if (other.gameObject.layer == layer)
            {
                triggerEvent.Invoke();

                if(onlyOnce)
                    hasBeenActivated = true;
            }
        }
    }
}

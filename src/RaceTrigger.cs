/*
 * Marks a race zone. While a layer-8 collider stays inside, the zone passes its raceSpeed to
 * RaceManager, arms the next physics step and sets InputManager's forceForward. Exiting, disabling
 * or destroying the zone clears forceForward.
 */
using UnityEngine;

public class RaceTrigger : MonoBehaviour
{
    public float raceSpeed = 1;
    RaceManager raceM;
    void Start()
    {
        raceM = RaceManager.Instance;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            raceM.raceSpeed = raceSpeed;
            raceM.AddTrigger();
            InputManager.Instance.forceForward = true;
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            InputManager.Instance.forceForward = false;
        }
    }

    private void OnDisable()
    {
        InputManager.Instance.forceForward = false;
    }

    private void OnDestroy()
    {
        InputManager.Instance.forceForward = false;
    }
}

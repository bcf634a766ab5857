/*
 * Each time a layer 8 collider enters, sets the global quality shadow distance to this trigger's
 * value.
 */
using UnityEngine;

public class TriggerShadowDistance : MonoBehaviour
{
    public float shadowDistance = 1000;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            ChangeShadowDistance();
        }
    }

    private void ChangeShadowDistance()
    {
        QualitySettings.shadowDistance = shadowDistance;
    }
}

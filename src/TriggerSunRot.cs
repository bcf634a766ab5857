/*
 * Each time a layer 8 collider enters, snaps the directional light to this trigger's Euler
 * rotation.
 */
using UnityEngine;

public class TriggerSunRot : MonoBehaviour
{
    public Light dirLight;
    public Vector3 sunRot;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 8)
        {
            ChangeSunRot();
        }
    }

    private void ChangeSunRot()
    {
        dirLight.transform.rotation = Quaternion.Euler(sunRot);
    }
}

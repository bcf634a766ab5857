using UnityEngine;

/// <summary>
/// Fires only once per trigger instance; with a focus target set, the camera also turns to it
/// while the location name shows.
/// </summary>
public class LocationTrigger : MonoBehaviour
{
    public string locationName;
    public Transform targetToFocus;
    bool isUsed = false;
    private void OnTriggerEnter(Collider other) 
    {
        if (isUsed) return;
        if (targetToFocus != null)
            LocationCinematic.Instance.SetLocationCinematic(targetToFocus, locationName);
        else
            LocationCinematic.Instance.SetLocationCinematicSimple(locationName);
        isUsed = true;
    }
}

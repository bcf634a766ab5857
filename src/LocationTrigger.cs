using UnityEngine;

/// <summary>
/// Fires only once per trigger instance; a set focus target takes precedence over the location
/// name.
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
            LocationCinematic.Instance.SetLocationCinematic(targetToFocus);
        else
            LocationCinematic.Instance.SetLocationCinematicSimple(locationName);
        isUsed = true;
    }
}

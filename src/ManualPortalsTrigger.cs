/*
 * While a collider on layer 8 is inside this trigger, the parent PortalManager shows each listed
 * container; they are withdrawn when it leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManualPortalsTrigger : MonoBehaviour
{
    public List<GameObject> ContainersToShow;

    /// <summary>
    /// Guards against OnTriggerStay, which fires every physics step, adding the same containers
    /// again and again.
    /// </summary>
    private bool IsOn = false;
    PortalManager PM;
    private void Awake()
    {
        PM = GetComponentInParent<PortalManager>();
    }
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer != 8 || IsOn)
            return;

        IsOn = true;
        foreach (var go in ContainersToShow)
            PM.AddPortals(go);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer != 8 || !IsOn)
            return;

        IsOn = false;
        foreach (var go in ContainersToShow)
            PM.RemovePortals(go);
    }
}

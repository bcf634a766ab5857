/*
 * Gathers every container listed by child triggers and hides them. It then tracks a list of shown
 * containers that the triggers add to and remove from, and every change re-evaluates which
 * containers are active.
 */
using System.Collections.Generic;
using UnityEngine;

public class PortalManager : MonoBehaviour
{
    private List<GameObject> Portals = new List<GameObject>();
    public List<GameObject> PortalsCurrentlyShown;
    void Awake()
    {
        Portals.Clear();

        foreach (var area in GetComponentsInChildren<ManualPortalsTrigger>())
        {
            foreach (var portalContainer in area.ContainersToShow)
                if (!Portals.Contains(portalContainer))
                    Portals.Add(portalContainer);
        }

        foreach(var go in Portals)
            go.SetActive(false);

        UpdatePortals();
    }
    public void AddPortals(GameObject Container)
    {
        PortalsCurrentlyShown.Add(Container);
        UpdatePortals();
    }

    public void RemovePortals(GameObject Container)
    {
        // Only one occurrence is removed, so a container added by two overlapping triggers stays
        // shown until both have exited.
        PortalsCurrentlyShown.RemoveAt(PortalsCurrentlyShown.IndexOf(Container));
        UpdatePortals();
    }

    void UpdatePortals()
    {
        foreach(var portal in Portals)
            if (!PortalsCurrentlyShown.Contains(portal))
                portal.SetActive(false);

        foreach(var portal in PortalsCurrentlyShown)
            portal.SetActive(true);

        // An empty shown list activates every collected container, and this also happens straight
        // after Awake.
        if (PortalsCurrentlyShown.Count == 0)
            foreach(var portal in Portals)
                portal.SetActive(true);
    }
}

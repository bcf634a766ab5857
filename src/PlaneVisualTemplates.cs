using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The plane shapes on the player, in PlaneSelectionManager's order, and the paper materials, in
/// SkinManager's order: one template shows at a time, wearing the chosen paper.
/// </summary>
public class PlaneVisualTemplates : MonoBehaviour
{
    public static PlaneVisualTemplates Instance { get; private set; }

    public List<GameObject> planeTemplates;
    public List<Material> paperTypes;

    private int currentPlane;
    private int currentPaper;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the template at index and keeps the current paper on it.
    /// </summary>
    public void SetNewPlane(int index)
    {
        currentPlane = index;
        for (int i = 0; i < planeTemplates.Count; i++)
        {
            planeTemplates[i].SetActive(i == index);
        }
        SetPlanePaperType(currentPaper);
    }

    public void SetPlanePaperType(int index)
    {
        currentPaper = index;
        foreach (var planeRenderer in planeTemplates[currentPlane].GetComponentsInChildren<Renderer>(true))
        {
            planeRenderer.sharedMaterial = paperTypes[index];
        }
    }
}

/*
 * Cycles through the selectable plane models and wraps at both ends. On each change, it shows only
 * the chosen model, passes the new index to PlaneVisualTemplates, and gives that plane's speed,
 * distance and weight to UpgradeManager as base values. The cycle length comes from planeModels,
 * so planeValues needs an entry for every model index.
 */
using System.Collections.Generic;
using UISliderSelector;
using UnityEngine;

public class PlaneSelectionManager : MonoBehaviour
{
    public List<Item> planeNames;
    /// <summary>
    /// x, y and z are read as speed, distance and weight; w is not read here.
    /// </summary>
    public List<Vector4> planeValues;
    public List<GameObject> planeModels;
    private int selectedIndex = 0;
    public static PlaneSelectionManager Instance { get; private set; }
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // Start applies the attributes for index 0 but leaves model visibility as set in the
        // scene.
        SetPlaneBaseAttributes();
    }

    public void NextPlane()
    {
        selectedIndex++;
        // With three models, index 2 wraps to 0, and PreviousPlane takes 0 to 2.
        if (selectedIndex > planeModels.Count - 1)
        {
            selectedIndex = 0;
        }

        SetPlaneModel();
        SetPlaneBaseAttributes();
    }

    public void PreviousPlane()
    {
        selectedIndex--;
        if (selectedIndex < 0)
        {
            selectedIndex = planeModels.Count - 1;
        }
        SetPlaneModel();
        SetPlaneBaseAttributes();
    }

    public void SetPlaneBaseAttributes()
    {
        UpgradeManager.Instance.AddBaseValue(UpgradeManager.SpecType.Speed, planeValues[selectedIndex].x);
        UpgradeManager.Instance.AddBaseValue(UpgradeManager.SpecType.Distance, planeValues[selectedIndex].y);
        UpgradeManager.Instance.AddBaseValue(UpgradeManager.SpecType.Weight, planeValues[selectedIndex].z);
    }

    public void SetPlaneModel()
    {
        foreach (var plane in planeModels)
        {
            plane.SetActive(false);
        }
        // Every model is hidden first, so exactly the selected one ends up active.
        planeModels[selectedIndex].SetActive(true);
        PlaneVisualTemplates.Instance.SetNewPlane(selectedIndex);
    }
}

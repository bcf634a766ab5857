/*
 * Applies a paper material picked by index to the paper mesh, passes that index to the plane
 * templates, and selects index 0 on start.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    
    [Header("Paper Type")]
    public MeshRenderer paperMesh;

    public List<Material> paperTypes;

    private void Start()
    {
        ChangePaperType(0);
    }

    public void ChangePaperType(int index)
    {
        paperMesh.sharedMaterial = paperTypes[index];
        PlaneVisualTemplates.Instance.SetPlanePaperType(index);
    }

}

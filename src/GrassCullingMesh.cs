/*
 * At startup, adds a child on layer 14 that draws this object's mesh with GameManager's grass
 * culling material.
 */
using UnityEngine;

public class GrassCullingMesh : MonoBehaviour
{
    void Start()
    {
        // The nested initializer sets the parent before the local values, so those values are
        // relative to this object and the copy lines up with it.
        GameObject grassCullingMeshGO = new GameObject()
        {
            layer = 14,
            transform =
            {
                parent = transform,
                localPosition = Vector3.zero,
                localScale = Vector3.one,
                localRotation = Quaternion.identity
            }
        };
        grassCullingMeshGO.AddComponent<MeshFilter>().sharedMesh = GetComponent<MeshFilter>().sharedMesh;
        grassCullingMeshGO.AddComponent<MeshRenderer>().sharedMaterial = GameManager.Instance.grassCullingMat;
    }

}

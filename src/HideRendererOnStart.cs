/*
 * Hides this object's MeshRenderer at start; the object stays active.
 */
using UnityEngine;

public class HideRendererOnStart : MonoBehaviour
{
    void Start()
    {
        GetComponent<MeshRenderer>().enabled = false;
    }
}

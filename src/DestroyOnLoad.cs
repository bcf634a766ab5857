/*
 * Destroys its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class DestroyOnLoad : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject);
    }
}

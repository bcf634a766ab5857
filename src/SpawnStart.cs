/*
 * On Start, the newest spawn point replaces the previous one, which logs an error and destroys the
 * older object.
 */
using UnityEngine;
using Cinemachine;

public class SpawnStart : MonoBehaviour
{
    public CinemachineVirtualCamera VcamSpawn;

    public static SpawnStart Instance { get; private set; }
    private void Start()
    {
        if (Instance != null)
        {
            Debug.LogError("Deleting Old Spawn Point!");
            Destroy(Instance.gameObject);
        }
        Instance = this;
    }
}

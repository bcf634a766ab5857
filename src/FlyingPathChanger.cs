/*
 * The first time a collider on layer 8 enters, copies this object's fidelity and speed onto
 * flyPath. isDone makes this one-shot, so later entries do nothing.
 */
using UnityEngine;

public class FlyingPathChanger : MonoBehaviour
{
    public FlyingPath flyPath;
    public float pathFidelityMultiplier = 1;
    public float pathSpeed = 1;

    private bool isDone;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 8 && !isDone)
        {
            isDone = true;
            flyPath.pathFidelityMultiplier = this.pathFidelityMultiplier;
            flyPath.pathSpeed = this.pathSpeed;
        }
    }
}

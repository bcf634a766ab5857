/*
 * Each physics step, also in edit mode, builds a rotation that faces the player's heading, tilted
 * down by angleDive degrees. GetDivingRotation latches that rotation on its first call, and
 * DumpMem clears the latch.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DivingTransform : MonoBehaviour
{

    public Transform player;

    public float angleDive=70;

    Quaternion rotMem = Quaternion.identity;

    bool isDiving = false;

    void Awake()
    {
    }

    void FixedUpdate()
    {
        this.transform.rotation = Quaternion.identity;
        this.transform.rotation*=Quaternion.Euler(Vector3.up*player.localEulerAngles.y);
        this.transform.rotation*=Quaternion.Euler(Vector3.right*angleDive);

        Debug.DrawRay(this.transform.position, this.transform.forward, Color.green);
    }

    /// <summary>
    /// Later calls return the latched value even while the transform keeps turning.
    /// </summary>
    public Quaternion GetDivingRotation()
    {   
        if(!isDiving)
        {
            rotMem = this.transform.rotation;
        }
        isDiving = true;
        return rotMem;
    }

    public void DumpMem()
    {
        rotMem = Quaternion.identity;
        isDiving = false;
    }
}

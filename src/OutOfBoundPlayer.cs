/*
 * Any collider on layer 8 that enters this trigger sends the player back to replacePos, stopped
 * and turned into a ball, unless isHardReset is set.
 */
using UnityEngine;

public class OutOfBoundPlayer : MonoBehaviour
{
    public static OutOfBoundPlayer Instance { get; private set; }
    public Transform replacePos;
    public bool isHardReset;

    private void Start()
    {
        // If several instances exist, the last one to run Start is kept.
        Instance = this;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            ReplacePlayer();
        }
    }

    public void ReplacePlayer()
    {
        if (isHardReset) { return; }

        // Velocity is cleared first so the player doesn't keep its fall speed after the move.
        PlayerManager.Instance.rb.velocity = Vector3.zero;

        PlayerManager.Instance.rb.position = replacePos.position;

        PlayerManager.Instance.TransformToBall();
    }

    /// <summary>
    /// Stops the global wind; a biome's wind comes back through GameModifier.
    /// </summary>
    public void ClearAllWinds()
    {
        GlobalWindManager.Instance.globalWindDir = Vector3.zero;
    }
}

/*
 * Registers this checkpoint with CheckpointManager whenever GameManager's onNewSceneFinished event
 * fires; the Contains check keeps repeated firings from adding it twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    /// <summary>
    /// If any one of these boxes contains the player, this checkpoint becomes active; checkpointTr
    /// supplies the respawn position and facing.
    /// </summary>
    public List<BoxCollider> checkpointBounds;
    public Transform checkpointTr;

    // Start is called before the first frame update
    public void Start()
    {
        GameManager.Instance.onNewSceneFinished.AddListener(AddCheckpoints);
    }

    void AddCheckpoints()
    {
        if (!CheckpointManager.Instance.checkpoints.Contains(this))
        {
            CheckpointManager.Instance.checkpoints.Add(this);
        }
    }
}

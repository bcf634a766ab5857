/*
 * Tracks the player's most recent checkpoint. Every frame it tests the player position against the
 * boxes of each registered checkpoint. GetLastCheckpoint returns that checkpoint's transform, or
 * the scene start when no checkpoint has been entered yet.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckpointManager : MonoBehaviour
{
    public static CheckpointManager Instance { get; private set; }
    public List<Checkpoint> checkpoints;

    Checkpoint lastCheckpoint;

    void Awake()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        CheckPlayerCheckpoint();
    }

    List<Checkpoint> activeCheckpoints = new List<Checkpoint>();

    public void CheckPlayerCheckpoint()
    {
        var playerPos = PlayerManager.Instance.transform.position;
        activeCheckpoints.Clear();
        foreach (var item in checkpoints)
        {
            foreach (var bound in item.checkpointBounds)
            {
                if (bound.bounds.Contains(playerPos))
                {
                    activeCheckpoints.Add(item);
                    // One containing box is enough, and breaking here stops the same checkpoint
                    // from being added twice.
                    break;
                }
            }
        }
        // When the player is outside every box, the previous checkpoint is kept; when several
        // boxes overlap, the earliest checkpoint in the list wins.
        if (activeCheckpoints.Count == 0)
            return;

        lastCheckpoint = activeCheckpoints[0];
    }

    public Transform GetLastCheckpoint()
    {
        if (lastCheckpoint != null)
            return lastCheckpoint.checkpointTr;
        
        return SceneData.Instance.sceneStart;
    }
}

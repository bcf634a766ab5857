/*
 * Runs the drowning respawn: a transition covers the screen, the player is moved to the last
 * checkpoint with the camera turned to its facing, and then the transition is removed. The
 * sequence runs on unscaled time, so a paused or slowed timeScale does not stall it.
 */
using UnityEngine;
using DG.Tweening;

public class GameOverManager : MonoBehaviour
{
    public static GameOverManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    Sequence gameOverTween;

    public void DrawningOver()
    {
        CameraManager.Instance.brain.enabled = false;
        PPTransitionManager.Instance.StartTransition(0.5f);
        gameOverTween = DOTween.Sequence();
        gameOverTween.SetUpdate(true);
        // 0.51 s is just past the 0.5 s passed to StartTransition; water time is reset and the
        // camera brain is re-enabled in the same callback.
        gameOverTween.AppendInterval(0.51f).AppendCallback(() => {

            RespawnPlayer();
            WaterPlayerBehavior.Instance.timeInWater = 0;
            CameraManager.Instance.brain.enabled = true;
        });

        gameOverTween.AppendInterval(0.05f).AppendCallback(() => {
            PPTransitionManager.Instance.EndTransition(0.5f);
        });
    }

    void RespawnPlayer()
    {        
        PlayerManager.Instance.rb.position = CheckpointManager.Instance.GetLastCheckpoint().position;
        // This is the yaw of the checkpoint's forward around world up; a forward along +X gives 90
        // degrees.
        var playerRot = Vector3.SignedAngle(Vector3.forward, CheckpointManager.Instance.GetLastCheckpoint().forward, Vector3.up);
        CameraManager.Instance.ForceCamRotation(0, playerRot);
        OutOfBoundPlayer.Instance.ClearAllWinds();        
    }
}

using DG.Tweening;
using UnityEngine;

/// <summary>
/// Spends a full boost slot for a short forward and upward launch of the plane.
/// </summary>
public class MiniBoostManager : MonoBehaviour
{
    public float launchDuration = 0.5f;

    private Tween launchTween;

    /// <summary>
    /// Does nothing while no slot is full. The launch runs on physics steps, along
    /// PlayerMovementPlane.ApplyLaunchForce's fading curve.
    /// </summary>
    public void UseBoost()
    {
        if (!BoostReloadManager.Instance.HasAvailableBoost())
            return;

        BoostReloadManager.Instance.UseBoost();

        PlayerMovementPlane plane = PlayerManager.Instance.pMPlane;
        plane.boostPs.Play();
        SoundManager.Instance.PlayPlayerSfx(SoundManager.Instance.playerSC.smallBoost, 0.5f);

        launchTween.Kill();
        launchTween = DOTween.To(x => plane.ApplyLaunchForce(x), 0, 1, launchDuration).SetUpdate(UpdateType.Fixed);
    }
}

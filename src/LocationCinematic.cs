/*
 * Shows a location-name banner by fading a CanvasGroup. The full variant also turns the plane
 * FreeLook camera toward a target and then hands control back. Both variants set GameState to
 * CinematicLocation first and return it to Playing in the last tween's OnComplete. Both reuse one
 * Sequence field, so starting a cinematic kills any running one. Every tween uses independent
 * update, so the sequence keeps running on unscaled time while SlowmoManager changes the time
 * scale.
 */
using Cinemachine;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class LocationCinematic : MonoBehaviour
{
    public CinemachineFreeLook vcamBall;
    public CinemachineFreeLook vcamPlane;
    private Transform ballTarget;
    private Transform planeTarget;
    Sequence cinematicTween;
    public CanvasGroup cGText;
    public TextMeshProUGUI textLocation;
    #region Singleton
    /// <summary>
    /// Awake assigns the instance, so the most recently woken LocationCinematic is the one callers
    /// reach.
    /// </summary>
    public static LocationCinematic Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
    }
    #endregion
    void Start()
    {
        ballTarget = vcamBall.Follow;
        planeTarget = vcamPlane.Follow;
        // The banner starts invisible, and only the cinematic tweens raise its alpha.
        cGText.alpha = 0;
    }

    /// <summary>
    /// Only restores the Playing state; the camera settings changed during the cinematic are left
    /// as the last tween set them.
    /// </summary>
    void ResetTargets()
    {
        GameState.Instance.currentState = GameState.gameState.Playing;
    }

    /// <summary>
    /// Runs four phases, 5.35 s in total. First, a 2 s ease-in-out swing turns the camera's X axis
    /// from its current value to the target's heading; over the same time the bottom orbit radius
    /// grows from 1.5 to 5 and the Y axis drops from 0.5 to 0. Second, a 0.5 s hold fades the text
    /// in. Third comes a 2 s hold. Fourth, a 0.85 s release fades the text out and shrinks the
    /// radius back to 1.5.
    /// </summary>
    public void SetLocationCinematic(Transform newTarget, string locationName)
    {
        GameState.Instance.currentState = GameState.gameState.CinematicLocation;
        textLocation.text = locationName;
        // Captured before the tweens start so the first phase interpolates from where the player
        // left the camera.
        float xOriginalValue = vcamPlane.m_XAxis.Value;
        cinematicTween.Kill();
        cinematicTween = DOTween.Sequence();
        // Each tween drives a dummy value x from 0 to 1, and the lambda rebuilds the camera state
        // from x on every update.
        cinematicTween.Append(DOTween.To(x =>
        {
            // Recentering is switched off on every update so Cinemachine does not pull the heading
            // back toward the follow target while the script writes m_XAxis.
            vcamPlane.m_RecenterToTargetHeading.m_enabled = false;
            var target = newTarget;
            Vector3 targetOffset = vcamPlane.transform.position - target.position;
            vcamPlane.m_Orbits[2].m_Radius = Mathf.Lerp(1.5f, 5, x);
            float distance = targetOffset.magnitude;
            float angleInRadians = Mathf.Atan2(targetOffset.y, distance);
            float angleInDegrees = angleInRadians * Mathf.Rad2Deg;
            float mapped01Value = Mathf.InverseLerp(-40f, 40f, angleInDegrees);
            vcamPlane.m_YAxis.Value = Mathf.Lerp(0.5f, 0, x);
            // The heading is measured from the player to the target, flattened onto the ground
            // plane. SignedAngle about world up returns degrees in the range −180 to 180. For
            // example, a target straight along +X gives 90, and one along −X gives −90.
            Vector3 directionToGeyser = target.position - PlayerManager.Instance.transform.position;
            directionToGeyser.y = 0;
            float angle = Vector3.SignedAngle(Vector3.forward, directionToGeyser, Vector3.up);
            // Mathf.Lerp does not wrap angles. Going from 170 to −170 therefore sweeps 340°
            // through 0 instead of 20°.
            vcamPlane.m_XAxis.Value = Mathf.Lerp(xOriginalValue, angle, x);
        }, 0.0f, 1f, 2f).SetEase(Ease.InOutSine)).SetUpdate(isIndependentUpdate: true);
        cinematicTween.Append(DOTween.To(x =>
        {
            vcamPlane.m_RecenterToTargetHeading.m_enabled = false;
            var target = newTarget;
            Vector3 targetOffset = vcamPlane.transform.position - target.position;
            vcamPlane.m_Orbits[2].m_Radius = 5;
            float distance = targetOffset.magnitude;
            float angleInRadians = Mathf.Atan2(targetOffset.y, distance);
            float angleInDegrees = angleInRadians * Mathf.Rad2Deg;
            float mapped01Value = Mathf.InverseLerp(-40f, 40f, angleInDegrees);
            vcamPlane.m_YAxis.Value = mapped01Value;
            vcamPlane.m_YAxis.Value = 0;
            Vector3 directionToGeyser = target.position - PlayerManager.Instance.transform.position;
            directionToGeyser.y = 0;
            float angle = Vector3.SignedAngle(Vector3.forward, directionToGeyser, Vector3.up);
            vcamPlane.m_XAxis.Value = angle;
            // The camera is pinned at full radius and the target heading while the banner fades in
            // over this 0.5 s.
            cGText.alpha = Mathf.Lerp(0, 1, x);
        }, 0.0f, 1f, 0.5f).SetEase(Ease.Linear)).SetUpdate(isIndependentUpdate: true);
        // At the end of this 2 s hold, the OnComplete asks SlowmoManager to resume the game over
        // 0.5 s. The sequence goes on to the release phase because it runs on unscaled time.
        cinematicTween.Append(DOTween.To(x =>
        {
            vcamPlane.m_RecenterToTargetHeading.m_enabled = false;
            var target = newTarget;
            Vector3 targetOffset = vcamPlane.transform.position - target.position;
            vcamPlane.m_Orbits[2].m_Radius = 5;
            float distance = targetOffset.magnitude;
            float angleInRadians = Mathf.Atan2(targetOffset.y, distance);
            float angleInDegrees = angleInRadians * Mathf.Rad2Deg;
            float mapped01Value = Mathf.InverseLerp(-40f, 40f, angleInDegrees);
            
            vcamPlane.m_YAxis.Value = Mathf.Lerp(vcamPlane.m_YAxis.Value, mapped01Value, Time.deltaTime * 1f);
            vcamPlane.m_YAxis.Value = 0;
            Vector3 directionToGeyser = target.position - PlayerManager.Instance.transform.position;
            directionToGeyser.y = 0;
            float angle = Vector3.SignedAngle(Vector3.forward, directionToGeyser, Vector3.up);
            vcamPlane.m_XAxis.Value =  angle;
        }, 0.0f, 1f, 2).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate: true)).OnComplete(()=> SlowmoManager.Instance.ResumeTheGame(0.5f));
        // This tween runs x from 1 down to 0 over 0.85 s, so every Lerp here plays in reverse. The
        // recentering time starts at 2 and falls to 0.02, the radius returns from 5 to 1.5, and
        // the text alpha falls from 1 to 0.
        cinematicTween.Append(DOTween.To(x =>
        {
            vcamPlane.m_RecenterToTargetHeading.m_WaitTime = 0.02f;
            vcamPlane.m_RecenterToTargetHeading.m_RecenteringTime = Mathf.Lerp(0.02f, 2f, x);
            // Recentering is switched back on here, after the earlier phases held it off, so the
            // camera drifts back behind the target once the cinematic ends.
            vcamPlane.m_RecenterToTargetHeading.m_enabled = true;
            var target = newTarget;
            Vector3 targetOffset = vcamPlane.transform.position - target.position;
            vcamPlane.m_Orbits[2].m_Radius = Mathf.Lerp(1.5f, 5, x);
            float distance = targetOffset.magnitude;
            float angleInRadians = Mathf.Atan2(targetOffset.y, distance);
            float angleInDegrees = angleInRadians * Mathf.Rad2Deg;
            float mapped01Value = Mathf.InverseLerp(-40f, 40f, angleInDegrees);
            Vector3 directionToGeyser = target.position - PlayerManager.Instance.transform.position;
            directionToGeyser.y = 0;
            float angle = Vector3.SignedAngle(Vector3.forward, directionToGeyser, Vector3.up);
            cGText.alpha = Mathf.Lerp(0, 1, x);
        }, 1f, 0.0f, 0.85f).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate: true).OnComplete(()=> ResetTargets()));
    }

    /// <summary>
    /// Shows the banner without moving any camera. The text fades in over 0.5 s, holds for 3 s and
    /// fades out over 0.85 s, 4.35 s in all.
    /// </summary>
    public void SetLocationCinematicSimple( string locationName)
    {
        GameState.Instance.currentState = GameState.gameState.CinematicLocation;
        textLocation.text = locationName;
        // Killing the previous sequence also drops its pending OnComplete. Only this sequence's
        // end then sets the state back to Playing.
        cinematicTween.Kill();
        cinematicTween = DOTween.Sequence();
        cinematicTween.Append(DOTween.To(x =>
        {
            cGText.alpha = Mathf.Lerp(0, 1, x);
        }, 0.0f, 1f, 0.5f).SetEase(Ease.Linear)).SetUpdate(isIndependentUpdate: true);
        cinematicTween.AppendInterval(3);
        cinematicTween.Append(DOTween.To(x =>
        {
            // The values run from 1 to 0, so the same Lerp(0, 1, x) used for the fade-in now fades
            // the banner out.
            cGText.alpha = Mathf.Lerp(0, 1, x);
        },  1f,0.0f, 0.85f).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate: true).OnComplete(() => ResetTargets()));
    }
}

/*
 * Singleton that slows or restores game time by changing Time.timeScale, fixedDeltaTime and
 * maximumDeltaTime together, either at once or through a DOTween tween. SlowTheGame and
 * ResumeTheGame first snapshot the current values and kill any running tween, so a new tween
 * starts from wherever the previous one left time. DirectSlowTheGame sets the values straight from
 * a 0–1 amount and touches neither the snapshot nor the tween.
 */
using DG.Tweening;
using UnityEngine;

public class SlowmoManager : MonoBehaviour
{
    #region Singleton

    public static SlowmoManager Instance { get; private set; }
    #endregion

    private float currentTimeScale = 1f;
    private float currentFixedDeltaTime = .0167f;
    private float currentMaximumDeltaTime = .3333333f;

    private Tween timeTween;

    #region Awake

    void Awake()
    {
        Instance = this;
    }
    #endregion

    #region Functions

    void GetCurrentParams()
    {
        currentTimeScale = Time.timeScale;
        currentFixedDeltaTime = Time.fixedDeltaTime;
        currentMaximumDeltaTime = Time.maximumDeltaTime;
    }

    public void DirectSlowTheGame(float slowLerp, float slowValue = 0)
    {
        Time.timeScale = Mathf.Lerp(1, slowValue, Mathf.Clamp01(slowLerp));
        // The physics step shrinks with the slowdown: slowLerp 0.5 gives 0.0167 + (0.001 − 0.0167)
        // × 0.5 ≈ 0.0089 s, and timeScale 0.5 when slowValue is 0.
        Time.fixedDeltaTime = Mathf.Lerp(.0167f, .001f, Mathf.Clamp01(slowLerp));
        Time.maximumDeltaTime = Mathf.Lerp(.3333333f, .3333333f, Mathf.Clamp01(slowLerp));
    }

    public void SlowTheGame(float timeToPause = 0f, float slowValue = 0f)
    {
        GetCurrentParams();
        timeTween.Kill();
        // A zero duration pauses at once with timeScale 0 and leaves the step settings as they
        // are.
        if (timeToPause == 0f)
        {
            Time.timeScale = 0;
            return;
        }
        // SetUpdate(true) runs the tween on unscaled time, so it keeps advancing while timeScale
        // falls toward zero.
        timeTween = DOTween.To(x =>
        {
            Time.timeScale = Mathf.Lerp(currentTimeScale, slowValue, x);
            Time.fixedDeltaTime = Mathf.Lerp(currentFixedDeltaTime, .001f, x);
            Time.maximumDeltaTime = Mathf.Lerp(currentMaximumDeltaTime, .025f, x);
            timeTween.timeScale = 1;
        }, 0, 1, timeToPause).SetEase(Ease.Linear).SetUpdate(true);
    }

    public void ResumeTheGame(float timeToResume = 0f)
    {
        GetCurrentParams();
        timeTween.Kill();
        if (timeToResume == 0f)
        {
            // A zero duration restores the default timeScale and step values at once.
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.0167f;
            Time.maximumDeltaTime = .3333333f;
            return;
        }
        timeTween = DOTween.To(x =>
        {
            timeTween.timeScale = 1;
            Time.timeScale = Mathf.Lerp(currentTimeScale, 1, x);
            Time.fixedDeltaTime = Mathf.Lerp(currentFixedDeltaTime, .0167f, x);
            Time.maximumDeltaTime = Mathf.Lerp(currentMaximumDeltaTime, .3333333f, x);
        }, 0, 1, timeToResume).SetEase(Ease.Linear).SetUpdate(true);
    }
    #endregion
}

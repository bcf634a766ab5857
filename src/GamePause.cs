/*
 * Changes Time.timeScale, and in two paths Time.fixedDeltaTime, either at once or through a
 * DOTween tween on unscaled time, so the tween keeps running while the game is slowed. Each method
 * kills the previous tween first, so only one of these time changes runs at a time.
 */
using UnityEngine;
using DG.Tweening;

public class GamePause : MonoBehaviour
{
    public static GamePause Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    Tween timeTween;

    public void PauseTheGame(float timeToPause = 0, float pauseValue = 0)
    {
        timeTween.Kill();
        // A zero duration pauses instantly and ignores pauseValue; fixedDeltaTime is left
        // unchanged.
        if (timeToPause == 0)
            Time.timeScale = 0;
        else
        {
            timeTween = DOTween.To(x =>
            {
                timeTween.timeScale = 1.0f;
                Time.timeScale = Mathf.Lerp(1, pauseValue, x);
                // The physics step shrinks along with the time scale; at x = 0.5 with pauseValue
                // 0, timeScale is 0.5 and fixedDeltaTime is about 0.0089.
                Time.fixedDeltaTime = Mathf.Lerp(0.0167f, 0.001f, x);
                timeTween.timeScale = 1.0f;
            }, 0, 1, timeToPause).SetEase(Ease.Linear).SetUpdate(true);
        }
    }

    public void PauseTheGameFromCustom(float timeToPause = 0, float pauseValue = 0, float fromValue = 1)
    {
        timeTween.Kill();
        if (timeToPause == 0)
            Time.timeScale = 0;
        else
        {
            // Unlike PauseTheGame, this starts from fromValue, eases with InCubic and leaves
            // fixedDeltaTime alone.
            timeTween = DOTween.To(x =>
            {
                timeTween.timeScale = fromValue;
                Time.timeScale = Mathf.Lerp(fromValue, pauseValue, x);
                timeTween.timeScale = 1.0f;
            }, 0, 1, timeToPause).SetEase(Ease.InCubic).SetUpdate(true);
        }
    }

    public void ResumeTheGame(float timeToResume = 0, float pauseValue = 0.01f, float delay = 0)
    {
        timeTween.Kill();
        if (timeToResume == 0)
        {
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.0167f;
        }
        else
        {
            // The tween runs from -delay to 1 over timeToResume + delay, and Mathf.Lerp clamps
            // negative x, so timeScale holds at pauseValue during the delay. With delay 0.5 and
            // timeToResume 1, time stays slowed for 0.5 s and then rises linearly to 1 over the
            // next 1 s.
            timeTween = DOTween.To(x =>
            {
                timeTween.timeScale = 1.0f;
                Time.timeScale = Mathf.Lerp(pauseValue, 1, x);
                Time.fixedDeltaTime = Mathf.Lerp(0.001f, 0.0167f, x);
            }, 0 - delay, 1, timeToResume + delay).SetEase(Ease.Linear).SetUpdate(true);
        }
    }
}

/*
 * Shows a full-screen coloured overlay by tweening cGScreen's alpha, with imageScreen supplying
 * the colour. Each public method kills the running sequence before starting its own. Each fade
 * starts from a fixed 0 or 1 rather than the current alpha, so interrupting a half-finished fade
 * makes the alpha jump.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenColor : MonoBehaviour
{
    public static ScreenColor Instance { get; private set; }

    public Image imageScreen;

    private Sequence newSequence;

    public CanvasGroup cGScreen;

    private void Awake()
    {
        Instance = this;

        imageScreen.color = Color.white;
        cGScreen.alpha = 0;
    }

    /// <summary>
    /// Fades in, holds, then fades out, taking fadeIn + waitFade + fadeOut in total. An earlier
    /// sequence still running is killed first, so only this one writes alpha.
    /// </summary>
    public void DoScreenColor(Color toColor, float fadeIn, float waitFade, float fadeOut)
    {
        newSequence.Kill();
        newSequence = DOTween.Sequence();
        imageScreen.color = toColor;

        newSequence.Append(DOTween.To(x =>
        {
            cGScreen.alpha = x;
        }, 0, 1, fadeIn).SetEase(Ease.Linear)).AppendInterval(waitFade);

        newSequence.Append(DOTween.To(x =>
        {
            cGScreen.alpha = x;
        }, 1, 0, fadeOut).SetEase(Ease.Linear));
    }

    /// <summary>
    /// Fades in and stays at full alpha until another call changes it.
    /// </summary>
    public void ShowColor(Color toColor, float fadeIn)
    {
        newSequence.Kill();
        newSequence = DOTween.Sequence();
        imageScreen.color = toColor;

        newSequence.Append(DOTween.To(x =>
        {
            cGScreen.alpha = x;
        }, 0, 1, fadeIn).SetEase(Ease.Linear));
    }

    public void HideColor(Color fromColor, float fadeOut, float delayBeforeShow)
    {
        newSequence.Kill();
        newSequence = DOTween.Sequence();
        imageScreen.color = fromColor;

        // During the delay the alpha keeps its current value, for instance 1 after ShowColor, and
        // then fades down from 1.
        newSequence.AppendInterval(delayBeforeShow).Append(DOTween.To(x =>
        {
            cGScreen.alpha = x;
        }, 1, 0, fadeOut).SetEase(Ease.Linear));
    }

}

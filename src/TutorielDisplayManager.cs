/*
 * Singleton that fades tutorial texts in and out through the CanvasGroup on each text object. All
 * fades share one DOTween sequence, so any show or hide kills the one in progress, even if it
 * belongs to the other text slot. Awake hides both slots at once.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorielDisplayManager : MonoBehaviour
{

    public TextMeshProUGUI topMessage;
    public TextMeshProUGUI bottomMessage;



    Sequence displayTween;

    public static TutorielDisplayManager Instance { get; private set; }

    private void Awake()
    {
       Instance = this;
       HideAllInstant();
    }

    public void ShowTutoMessage(TextMeshProUGUI messagePos, string tutoMessage, float duration)
    {
        messagePos.text = tutoMessage;
        CanvasGroup cG = messagePos.GetComponent<CanvasGroup>();
        LerpShowText(cG, duration); 
    }

    public void HideTutoMessage(TextMeshProUGUI messagePos, float duration)
    {
        CanvasGroup cG = messagePos.GetComponent<CanvasGroup>();
        LerpHideText(cG, duration, cG.alpha);
    }

    /// <summary>
    /// Fades in over 0.5 s, holds for duration, then fades out over 2 s. A duration of 5 keeps the
    /// text fully visible for 5 s, and it is on screen about 7.5 s in total.
    /// </summary>
    private void LerpShowText(CanvasGroup cG, float duration)
    {
        KillTween();
        displayTween = DOTween.Sequence();
        displayTween.Append(
            DOTween.To(x => 
            { 
                cG.alpha = x;
            }, 0, 1, 0.5f).SetEase(Ease.InOutSine)
            );
        displayTween.AppendInterval(duration);
        displayTween.Append(
            DOTween.To(x =>
            {
                cG.alpha = x;
            }, 1, 0, 2f).SetEase(Ease.InOutSine)
            );
    }
    /// <summary>
    /// Starts from the current alpha, so a half-shown text fades down from where it is; duration
    /// here is the fade length itself.
    /// </summary>
    private void LerpHideText(CanvasGroup cG, float duration, float originalOpacity)
    {
        KillTween();
        displayTween = DOTween.Sequence();
        displayTween.Append(
            DOTween.To(x =>
            {
                cG.alpha = x;
            }, originalOpacity, 0, duration).SetEase(Ease.InOutSine)
            );
    }
        


    private void HideAllInstant()
    {
        topMessage.GetComponent<CanvasGroup>().alpha = 0;
        bottomMessage.GetComponent<CanvasGroup>().alpha = 0;
    }

    private void KillTween()
    {
        // IsActive is false once a sequence has been killed or completed, so a finished sequence
        // is left alone.
        if (displayTween != null && displayTween.IsActive())
        {
            displayTween.Kill();
            displayTween = null;
        }
    }
}

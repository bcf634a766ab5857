/*
 * Shows letterbox bands as two 1920-wide RectTransforms. A 0–1 fraction maps their height to
 * between 0 and 1090, and a CanvasGroup alpha hides them. Changes happen instantly or through one
 * tween on unscaled time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CinematicBandsManager : MonoBehaviour
{
  public RectTransform rectTop;
  public RectTransform rectBot;
  public CanvasGroup cG;
  private Tween timeTween;
  public static CinematicBandsManager Instance { get; private set; }
  /// <summary>
  /// The bands start hidden and at zero height.
  /// </summary>
  private void Awake()
  {
    HideCinematicBands();
    Instance = this;
    rectTop.sizeDelta = new Vector2(1920, 0);
    rectBot.sizeDelta = new Vector2(1920, 0);
  }

  private float currentSize;
  /// <summary>
  /// For example, lerpBand 0.5 gives a height of 545 on both bands. The alpha is forced to 1 first,
  /// so showing the bands always undoes a hide.
  /// </summary>
  public void SetCinematicBands(float lerpBand, float timeToShow = 0f)
  {
    timeTween.Kill();
    cG.alpha = 1f;

    // The tween starts both bands from the top band's current height.
    currentSize = rectTop.sizeDelta.y;
    if (timeToShow == 0f)
    {
      rectTop.sizeDelta = new Vector2(1920, Mathf.Lerp(0f, 1090f, lerpBand));
      rectBot.sizeDelta = new Vector2(1920, Mathf.Lerp(0f, 1090f, lerpBand));
      return;
    }

    timeTween = DOTween.To(x =>
    {
      rectTop.sizeDelta = new Vector2(1920, Mathf.Lerp(currentSize, Mathf.Lerp(0f, 1090f, lerpBand), x));
      rectBot.sizeDelta = new Vector2(1920, Mathf.Lerp(currentSize, Mathf.Lerp(0f, 1090f, lerpBand), x));
    }, 0f, 1f, timeToShow).SetEase(Ease.Linear).SetUpdate(true);

  }

  /// <summary>
  /// Fades the alpha from 1 to 0 whatever its current value is. Band heights are left unchanged, so
  /// the next tweened show starts from the old height.
  /// </summary>
  public void HideCinematicBands(float timeToHide = 0f)
  {
    timeTween.Kill();

    if (timeToHide == 0f)
    {
      cG.alpha = 0f;
      return;
    }

    timeTween = DOTween.To(x =>
    {
      cG.alpha = x;
    }, 1f, 0f, timeToHide).SetEase(Ease.Linear).SetUpdate(true);

  }

}

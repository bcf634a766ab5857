/*
 * Base for UI elements shown and hidden through a required CanvasGroup. It tracks visibility in
 * isShown and raises onShow or onHide only when the state actually changes. Show and Hide call
 * Awake themselves if the CanvasGroup is not yet cached, so they work before Awake has run. Calls
 * that match the current state return early without firing events.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class UIHideableElement : MonoBehaviour
{
    // Asset option
    public bool interactable = true;
    public bool blocksRaycast = true;
    
    // Internal values
    protected bool isShown = false;
    protected CanvasGroup canvasGroup;
    
    // Events
    public UnityEvent onShow = new UnityEvent();
    public UnityEvent onHide = new UnityEvent();
    
    // Properties
    public bool IsShown { get => isShown; }
    
    
    // Unity messages
    protected virtual void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();

        // Is showned if alpha is upon 0
        isShown = canvasGroup.alpha > 0;

    }


    // Public
    public void Hide(bool animated = false) => Hide(animated, 0.25f);
    public virtual void Hide(bool animated, float time)
    {
        if (canvasGroup == null) Awake();
        
        // Cancel if not shown
        if (!isShown) return;
        
        // Set params and callbacks
        canvasGroup.DOKill();
        // Input and raycasts are cut at once, even when the fade is animated, so a fading element
        // no longer takes clicks.
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        onHide?.Invoke();
        isShown = false;

        // Fade out
        if (!animated) canvasGroup.alpha = 0;
        else canvasGroup.DOFade(0, time).SetEase(Ease.OutQuint);

    }

    /// <summary>
    /// This overload passes time 0, so an animated show through it finishes almost at once, unlike
    /// Hide's 0.25 s.
    /// </summary>
    public void Show(bool animated = false) => Show(animated, 0);
    public virtual void Show(bool animated, float time)
    {
        if (canvasGroup == null) Awake();

        // Cancel if shown
        if (isShown) return;
        
        // Set params and callbacks
        if(interactable) canvasGroup.interactable = true;
        // These options only turn the flags on; when an option is false, the CanvasGroup keeps its
        // existing value.
        if(blocksRaycast) canvasGroup.blocksRaycasts = true;
        
        onShow?.Invoke();
        isShown = true;
        
        // Fade in
        if (animated)
        {
            // DOKill(true) completes a running fade-out first, so the fade-in then goes from alpha
            // 0 to 1.
            canvasGroup.DOKill(true);
            canvasGroup.DOFade(1, time).SetEase(Ease.OutQuint);
        }
        
        else
        {
            canvasGroup.alpha = 1;
        }


    }


}

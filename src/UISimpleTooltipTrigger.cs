/*
 * Shows the shared tooltip with this object's text after the pointer has rested inside it for
 * timeToTrigger seconds. Any pointer movement resets the timer and hides the tooltip, so it
 * appears only while the pointer holds still. Leaving the object hides it as well.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISimpleTooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerMoveHandler
{
    // Parameter
    public float timeToTrigger = 0.25f;
    public string content = "Undefined";

    // Internal values
    private bool isPointerInside = false;

    /// <summary>
    /// Seconds the pointer has stayed inside without moving.
    /// </summary>
    private float acc = 0;

    // Public
    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerInside = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerInside = false;
        
        if (UISimpleTooltip.Instance == null) return;
        
        if(UISimpleTooltip.Instance.IsShown) UISimpleTooltip.Instance.Hide(true);       

    }
    public void OnPointerMove(PointerEventData eventData)
    {

        if (UISimpleTooltip.Instance == null) return;
        acc = 0;
        
        if (UISimpleTooltip.Instance.IsShown) UISimpleTooltip.Instance.Hide(true);

        
    }


    // Unity messages
    private void Update()
    {
        
        // With no tooltip instance, nothing happens and acc does not grow.
        if (UISimpleTooltip.Instance == null) return;
        
        // Don't check if outside the target
        if (!isPointerInside)
        {
            acc = 0;
            return;
        }
        
        // Increment acc
        acc += Time.deltaTime;
        
        // Overpass limit, set tooltip
        if(acc >= timeToTrigger && !UISimpleTooltip.Instance.IsShown)
        {

            // The text is set before Show so the tooltip never appears with the previous content.
            // With the default 0.25 s, that is about 15 frames at 60 fps.
            UISimpleTooltip.Instance.SetText(content);
            
            UISimpleTooltip.Instance.Show(true);
        }
        

    }




}

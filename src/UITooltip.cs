/*
 * Tooltip base that hides itself on start and, every frame, moves to follow the mouse within its
 * nearest parent canvas. The mouse point, shifted by half the tooltip's scaled size, is converted
 * into canvas-local space and offset is added. With autoSelectPivot, the tooltip is then pushed by
 * its full width or height when the mouse is in the left or bottom half of the screen.
 */
using UnityEngine;
using TMPro;

public class UITooltip : UIHideableElement
{
    // Options
    public bool autoSelectPivot = false;
    public Vector2 offset = Vector2.zero;


    // Internal values
    private Canvas parentCanvas;

    protected override void Awake()
    {
        base.Awake();

        // Get the parent canvas (and not the last one which would be the root canvas)
        parentCanvas = GetComponentInParent<Canvas>();
    }
    protected virtual void Start()
    {
        // Hide by default
        Hide(false);
    }

    // Unity messages
    public void Update()
    {
        
        RectTransform rT = transform as RectTransform;

        // Forcing the rect to update first gives a current width and height for the size-based
        // shift below.
        rT.ForceUpdateRectTransforms();

        // Calculate position
        Vector2 localPoint;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            parentCanvas.transform as RectTransform, Input.mousePosition - new Vector3(
                rT.rect.width/2 * parentCanvas.transform.localScale.x, rT.rect.height/2 * parentCanvas.transform.localScale.y), 
            parentCanvas.worldCamera, out localPoint);

        Vector2 pivot = Vector2.zero;

        if (autoSelectPivot)
        {
            // On a 1920 px wide screen with the mouse at x 500, pivot.x becomes the rect width; at
            // x 1500 it stays 0.
            if (Input.mousePosition.x < Screen.width / 2f) pivot.x = rT.rect.width;
            if (Input.mousePosition.y < Screen.height / 2f) pivot.y = rT.rect.height;
        }
        // Move
        rT.position = parentCanvas.transform.TransformPoint(localPoint + new Vector2(offset.x, offset.y));
        // The pivot shift is added after the world position is set, so it moves the tooltip in
        // anchored units.
        rT.anchoredPosition += pivot;
        

    }



    


}

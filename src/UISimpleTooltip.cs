/*
 * Single tooltip whose text triggers set; base Awake caches the CanvasGroup before Instance is
 * published.
 */
using UnityEngine;

using TMPro;

public class UISimpleTooltip : UITooltip
{
    public TextMeshProUGUI text;

    public static UISimpleTooltip Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    // Public
    public void SetText(string content)
    {
        text.text = content;
    }
}

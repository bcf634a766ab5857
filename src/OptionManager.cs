using UnityEngine;

/// <summary>
/// Re-applies the saved quality once a scene's settings are in place.
/// </summary>
public class OptionManager : MonoBehaviour
{
    public static OptionManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Uses the saved "Quality" index, or 0 (highest) when none is saved yet.
    /// </summary>
    public void ChangeQuality()
    {
        int savedQuality = SaveManager.Instance.LoadInt("Quality");
        QualityManager.Instance.ChangeQuality(savedQuality < 0 ? 0 : savedQuality);
    }
}

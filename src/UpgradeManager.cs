using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Holds the upgrade multipliers the flight reads (0..1 Lerp factors: the selected plane's base
/// plus the upgrades taken) and runs the upgrade screen opened from the pause menu.
/// </summary>
public class UpgradeManager : MonoBehaviour
{
    public static UpgradeManager Instance { get; private set; }

    public enum SpecType { Speed, Distance, Weight, BoostStep }

    [HideInInspector] public float planeSpeedUpgradeMult;
    [HideInInspector] public float planeDistanceUpgradeMult;
    [HideInInspector] public float planeWeightUpgradeMult;

    public CanvasGroup upgradeScreen;
    public GameObject firstSelectable;

    private readonly float[] baseValues = new float[4];
    private readonly float[] additiveValues = new float[4];
    private bool isShown;

    void Awake()
    {
        Instance = this;
        SetScreen(false);
    }

    void Update()
    {
        // MainMenuManager leaves Start and Cancel to this screen while it is shown.
        if (isShown && (InputManager.Instance.GetCancel() || InputManager.Instance.GetStart()))
        {
            MainMenuManager.Instance.HideUpgradeMenu();
        }
    }

    /// <summary>
    /// Sets the selected plane's base for a spec, replacing the previous plane's.
    /// </summary>
    public void AddBaseValue(SpecType spec, float value)
    {
        baseValues[(int)spec] = value;
        RefreshMultipliers();
    }

    /// <summary>
    /// Adds an upgrade on top of the base; each BoostStep gives the boost meter another slot.
    /// </summary>
    public void AddAdditiveValue(SpecType spec, float value)
    {
        additiveValues[(int)spec] += value;
        if (spec == SpecType.BoostStep)
        {
            for (int i = 0; i < (int)value; i++)
            {
                BoostReloadManager.Instance.lerpBoosts.Add(0);
                BoostReloadManager.Instance.unlockedBoost++;
            }
        }
        RefreshMultipliers();
    }

    public void ShowUpgradeMenu()
    {
        SetScreen(true);
        GameState.Instance.currentState = GameState.gameState.Upgrade;
        if (!InputManager.Instance.isMouse)
        {
            EventSystem.current.SetSelectedGameObject(firstSelectable);
        }
    }

    /// <summary>
    /// Closes the screen and hands back to the pause menu it was opened from.
    /// </summary>
    public void HideUpgradeMenu()
    {
        SetScreen(false);
        EventSystem.current.SetSelectedGameObject(null);
        GameState.Instance.currentState = GameState.gameState.Menuing;
    }

    void RefreshMultipliers()
    {
        planeSpeedUpgradeMult = Mathf.Clamp01(baseValues[(int)SpecType.Speed] + additiveValues[(int)SpecType.Speed]);
        planeDistanceUpgradeMult = Mathf.Clamp01(baseValues[(int)SpecType.Distance] + additiveValues[(int)SpecType.Distance]);
        planeWeightUpgradeMult = Mathf.Clamp01(baseValues[(int)SpecType.Weight] + additiveValues[(int)SpecType.Weight]);
    }

    void SetScreen(bool show)
    {
        isShown = show;
        upgradeScreen.gameObject.SetActive(show);
        upgradeScreen.alpha = show ? 1 : 0;
        upgradeScreen.interactable = show;
        upgradeScreen.blocksRaycasts = show;
    }
}

/*
 * Runs one menu canvas that serves as both the title screen and the in-game pause menu, chosen by
 * isMainMenu. In game, ShowMenu freezes time, switches to the Menuing state and shows the upgrade
 * and reset buttons, while HideMenu restores time scale, playing state and cursor. Options and
 * credits are overlays toggled from buttons or input, and the upgrade menu hands control to
 * UpgradeManager. Update polls Start and Cancel and keeps the EventSystem selection in step when
 * the player switches between mouse and controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using CrestExamples;
using DG.Tweening;
using UnityEngine.UI;
public class MainMenuManager : MonoBehaviour
{
    public static MainMenuManager Instance { get; private set; }
    public CanvasGroup CGCredits;
    public CanvasGroup CGOptions;
    public CanvasGroup whiteStart;
    public InputManager iM;
    public CanvasGroup holder;
    public EventSystem eS;
    public GameObject firstSelectable;
    public GameObject firstSelectableOption;
    public GameObject firstSelectableOptionAfterOption;
    public CanvasGroup CGMainButtons;
    public MessageMenu messageM;
    /// <summary>
    /// Hidden in the inspector and reset to false in Awake; when it is true, ShowMenu and HideMenu
    /// leave time scale and game state alone, and PlayGame starts the demo.
    /// </summary>
    [HideInInspector] public bool isMainMenu;
    public GameObject promo;
    public HorizontalLayoutGroup horizontalLayout;
    public Button messageButton;
    public Button creditButton;
    public Button upgradeButton;
    public Button resetButton;

    /// <summary>
    /// hideUITween fades the canvas in PlayGame; whiteUITween fades the white start screen.
    /// </summary>
    Tween hideUITween, whiteUITween;

    private void Awake()
    {
        isMainMenu = false;
        Instance = this;
        // Cached here because PlayGame and ShowMenu set this group's alpha.
        cG = GetComponent<CanvasGroup>();
        holder.alpha = 0;
        holder.interactable = false;
        holder.blocksRaycasts = false;
        whiteStart.gameObject.SetActive(true);
        whiteStart.alpha = 1;
        CGOptions.alpha = 0;
        CGOptions.interactable = false;
        CGOptions.blocksRaycasts = false;
        // The white cover fades from 1 to 0 over 3 s and is then disabled; this tween runs on
        // scaled time.
        whiteUITween = DOTween.To(x =>
        {
            whiteStart.alpha = Mathf.Lerp(1, 0, x);
        }, 0, 1, 3.0f).OnComplete(() =>
        {
            whiteStart.gameObject.SetActive(false);
        });
        StartCoroutine(WaitMessage());
    }

    /// <summary>
    /// On the title screen, the demo starts and the canvas fades out over 1 s before hiding; in
    /// game, the menu closes at once and time resumes.
    /// </summary>
    public void PlayGame()
    {
        if (isMainMenu)
        {
            DemoStarter.Instance.PlayDemo();
            hideUITween = DOTween.To(x =>
            {
                cG.alpha = Mathf.Lerp(1, 0, x);
            }, 0, 1, 1.0f).OnComplete(() =>
            {
                HideMenu();            
            });
        }
        else
            HideMenu();
    }

    /// <summary>
    /// Quits after half a real second, so the delay still passes while time is frozen.
    /// </summary>
    public void QuitGame()
    {
        StartCoroutine(WaitQuitGame());
    }

    /// <summary>
    /// Opening sets isCreditShown only after 0.5 real seconds, so key presses in that window do not
    /// close the credits through Update.
    /// </summary>
    public void Credits(bool activate)
    {
        if (activate)
        {
            CGCredits.gameObject.SetActive(true);
            CGCredits.alpha = 1;
            StartCoroutine(WaitCreditShown());
        }
        else
        {
            CGCredits.gameObject.SetActive(false);
            CGCredits.alpha = 0;
            isCreditShown = false;            
        }
    }

    /// <summary>
    /// Hides this menu without restoring time or state and hands control to UpgradeManager; setting
    /// isShown to false stops Update's selection handling on device switches.
    /// </summary>
    public void ShowUpgradeMenu()
    {
        CGMainButtons.interactable = false;
        CGMainButtons.blocksRaycasts = false;
        UpgradeManager.Instance.ShowUpgradeMenu();
        CinematicBandsManager.Instance.HideCinematicBands(0);
        holder.alpha = 0;
        holder.interactable = false;
        holder.blocksRaycasts = false;
        holder.gameObject.SetActive(false);
        isShown = false;        
    }

    /// <summary>
    /// Reverses ShowUpgradeMenu, leaving the pause menu fully visible and interactive again.
    /// </summary>
    public void HideUpgradeMenu()
    {
        CGMainButtons.interactable = true;
        CGMainButtons.blocksRaycasts = true;
        UpgradeManager.Instance.HideUpgradeMenu();
        holder.gameObject.SetActive(true);        
        holder.alpha = 1;
        holder.interactable = true;
        holder.blocksRaycasts = true;
        isShown = true;
    }

    /// <summary>
    /// The options alpha doubles as the open flag, with 0 meaning closed, so this call toggles. For
    /// controller users, focus moves to the first option on open and to
    /// firstSelectableOptionAfterOption on close.
    /// </summary>
    public void Options()
    {
        if (CGOptions.alpha == 0)
        {
            CGOptions.alpha = 1;
            CGOptions.interactable = true;
            CGOptions.blocksRaycasts = true;
            isOptionShown = true;
            CGMainButtons.interactable = false;
            CGMainButtons.blocksRaycasts = false;

            if (!InputManager.Instance.isMouse)
            {
                eS.firstSelectedGameObject = firstSelectableOption;
                eS.SetSelectedGameObject(firstSelectableOption);
            }
        }
        else
        {
            CGOptions.alpha = 0;
            CGOptions.interactable = false;
            CGOptions.blocksRaycasts = false;
            isOptionShown = false;
            CGMainButtons.interactable = true;
            CGMainButtons.blocksRaycasts = true;

            if (!InputManager.Instance.isMouse)
            {
                eS.firstSelectedGameObject = firstSelectableOptionAfterOption;
                eS.SetSelectedGameObject(firstSelectableOptionAfterOption);
            }
        }
    }

    bool isShown;
    public void ShowMenu()
    {
        // Refuses whenever time is already slowed or stopped, for example at timeScale 0.5 during
        // a GamePause tween, or at 0 while already paused.
        if (Time.timeScale <= 0.99f)
            return;

        if (!isMainMenu)
        {
            Time.timeScale = 0;
            SoundManager.Instance.SetMenuEffect(1);
            promo.SetActive(true);
            // Enabled only when MessageSystem holds the player's own message; otherwise the button
            // keeps its current state.
            if (MessageSystem.Instance.myOwnMessage != null)
            {                
                messageButton.interactable = true;
            }
            creditButton.gameObject.SetActive(false);
            upgradeButton.gameObject.SetActive(true);
            resetButton.gameObject.SetActive(true);
            // The in-game layout shows upgrade and reset instead of credits, with narrower spacing
            // than the 343.8 used on the title screen.
            horizontalLayout.spacing = 243.8f;
        }
        else
        {
            promo.SetActive(false);
            creditButton.gameObject.SetActive(true);
            upgradeButton.gameObject.SetActive(false);
            resetButton.gameObject.SetActive(false);
            horizontalLayout.spacing = 343.8f;
        }
        isShown = true;
        holder.gameObject.SetActive(true);
        holder.alpha = 1;
        holder.interactable = true;
        holder.blocksRaycasts = true;
        // Snapshot of the input device, so Update can spot a switch while the menu is open.
        localMouse = InputManager.Instance.isMouse;
        if (!InputManager.Instance.isMouse)
        {
            eS.firstSelectedGameObject = firstSelectable;
            eS.SetSelectedGameObject(firstSelectable);
        }
        CinematicBandsManager.Instance.SetCinematicBands(0.25f);
        GameState.Instance.currentState = GameState.gameState.Menuing;
        CursorManager.Instance.SetCursor(0);
        cG.alpha = 1;
        CGMainButtons.interactable = true;
        CGMainButtons.blocksRaycasts = true;
    }

    /// <summary>
    /// Only in game does closing restore time scale 1, the playing state, the gameplay cursor and
    /// no cinematic bands; the canvas is hidden in both cases, and fixedDeltaTime is not touched
    /// here.
    /// </summary>
    public void HideMenu()
    {
        if (!isMainMenu)
        {
            Time.timeScale = 1;
            SoundManager.Instance.SetMenuEffect(0);
            GameState.Instance.currentState = GameState.gameState.Playing;
            CursorManager.Instance.SetCursor(1);
            CinematicBandsManager.Instance.HideCinematicBands(0);
        }
        holder.gameObject.SetActive(false);
        holder.alpha = 0;
        holder.interactable = false;
        holder.blocksRaycasts = false;
        isShown = false;
    }

    CanvasGroup cG;



    /// <summary>
    /// Moves the player through OutOfBoundPlayer.ReplacePlayer, then closes the menu so play
    /// resumes.
    /// </summary>
    public void ResetTheLevel()
    {
        OutOfBoundPlayer.Instance.ReplacePlayer();
        HideMenu();
    }

    bool isCreditShown;
    bool isOptionShown;
    bool localMouse;
    // Update is called once per frame
    void Update()
    {
        // Any keyboard key or Rewired controller button closes the credits once they count as
        // shown.
        if (isCreditShown)
        {
            if (Input.anyKeyDown || Rewired.ReInput.controllers.GetAnyButtonDown())
                Credits(false);
        }

        // On a device switch, controller input selects the first options or main element, and
        // mouse input clears the selection.
        if (isShown && localMouse != InputManager.Instance.isMouse)
        {
            localMouse = InputManager.Instance.isMouse;
            if (!InputManager.Instance.isMouse)
            {
                if (isOptionShown)
                {
                    eS.firstSelectedGameObject = firstSelectableOption;
                    eS.SetSelectedGameObject(firstSelectableOption);
                }
                else
                {
                    eS.firstSelectedGameObject = firstSelectable;
                    eS.SetSelectedGameObject(firstSelectable);
                }
            }
            else
            {
                eS.firstSelectedGameObject = null;
                eS.SetSelectedGameObject(null);
            }
        }

        // While upgrading, the Start and Cancel handling below is skipped entirely.
        if (GameState.Instance.currentState == GameState.gameState.Upgrade)
            return;

        // Start or Cancel first closes options; otherwise Start opens the pause menu and either
        // button closes it when it is shown, unless pausing is blocked.
        if (iM.GetStart() || iM.GetCancel())
        {
            if (isOptionShown)
                Options();
            else if (!isMainMenu)
            {
                if (GameState.Instance.currentState == GameState.gameState.CantPause)
                    return;
                if (!isShown && iM.GetStart())
                    ShowMenu();
                else if (isShown && !isOptionShown)
                    HideMenu();
            }
        }            
    }

    /// <summary>
    /// Uses a real-time wait, so the delay also passes while timeScale is 0.
    /// </summary>
    IEnumerator WaitCreditShown()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        isCreditShown = true;
    }

    IEnumerator WaitQuitGame()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        Application.Quit();
    }

    /// <summary>
    /// Uses scaled time, so at timeScale 0 the button stays disabled until time runs again; after
    /// 0.75 s it is enabled only if the player's own message exists.
    /// </summary>
    IEnumerator WaitMessage()
    {
        messageButton.interactable = false;
        yield return new WaitForSeconds(0.75f);
        if (MessageSystem.Instance.myOwnMessage != null)
        {            
            messageButton.interactable = true;
        }
    }
}

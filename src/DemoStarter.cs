/*
 * Runs the opening sequence: the player is frozen behind the main menu, PlayDemo moves to a paper
 * camera where a message is typed, and StartCinematic submits it and plays the intro timeline.
 * While writing, Update switches between typing straight into the field with mouse and keyboard
 * and an on-screen keyboard with a joystick, and it also shows the character count. TeleportPlayer
 * then releases the player as a ball launched from posToTeleport.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DemoStarter : MonoBehaviour
{
    public static DemoStarter Instance { get; private set; }
    public Cinemachine.CinemachineVirtualCamera vcamMenu;
    public Cinemachine.CinemachineVirtualCamera vcamPaper;
    public TMPro.TMP_InputField paperInput;
    public UnityEngine.Playables.PlayableDirector startDirector;
    public GameObject validateButton;

    public Transform posToTeleport;

    public Animator animChar;

    public TMPro.TextMeshProUGUI charCountText;

    private bool isWriting;

    [Space] public bool ignoreTutoriel;

    public AudioSource assWriting;

    public InputMessage inputMessage;
    public AudioClip introMusic;

    void Awake()
    {
        Instance = this;
        validateButton.SetActive(false);
    }

    void Start()
    {
        // The player is frozen here and once more one frame later by WaitStart.
        PlayerManager.Instance.FreezePlayer();
        StartCoroutine(WaitStart());
        PlayerManager.Instance.flyLock = true;
        MainMenuManager.Instance.isMainMenu = true;
        MainMenuManager.Instance.ShowMenu();

        SoundManager.Instance.SetMusic(introMusic, introMusic, 0.4f, 0.4f, 0f, true);
    }

    public void PlayDemo()
    {
        // A 2.5 second default blend turns the switch to the paper camera into a smooth move;
        // priority 10000 keeps the paper camera above the menu camera, now set to 0.
        GameManager.Instance.mainCamera.GetComponent<Cinemachine.CinemachineBrain>().m_DefaultBlend.m_Time = 2.5f;
        vcamMenu.m_Priority = 0;
        vcamPaper.m_Priority = 10000;

        isWriting = true;
        validateButton.SetActive(true);

        animChar.SetTrigger("A");
        this.assWriting.gameObject.SetActive(false);

        InputManager.Instance.isCasual = false;

        // Points the on-screen keyboard at paperInput so its keys type into the same field used
        // with a physical keyboard.
        Microsoft.MixedReality.Toolkit.Experimental.UI.NonNativeKeyboard.Instance.InputField = paperInput;

        // Mouse and keyboard users get focus in the text field directly; joystick users get the
        // on-screen keyboard with its first key selected.
        if (InputManager.Instance.isMouse)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(paperInput.gameObject);
        }
        else
        {
            Microsoft.MixedReality.Toolkit.Experimental.UI.NonNativeKeyboard.Instance.gameObject.SetActive(true);

            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(Microsoft.MixedReality.Toolkit.Experimental.UI.NonNativeKeyboard.Instance.firstSelected);
        }

        TutorielDisplayManager.Instance.ShowTutoMessage(TutorielDisplayManager.Instance.bottomMessage, "Write your message, it will be seen by others", 5f);
        TutorielDisplayManager.Instance.bottomMessage.GetComponent<TextLangueCheck>().ForceCheck("Write your message, it will be seen by others");

    }

    public void TeleportPlayer()
    {
        PlayerManager.Instance.DeFreezePlayer();

        GameManager.Instance.pM.TransformToBall();
        // The ball is placed at posToTeleport and given a speed of 40 along its forward direction,
        // with the camera turned back to zero angles.
        GameManager.Instance.pM.rb.transform.position = posToTeleport.position;
        GameManager.Instance.pM.rb.velocity = Vector3.zero;
        GameManager.Instance.pM.rb.velocity = posToTeleport.forward * 40;
        CameraManager.Instance.ForceCamRotation(0, 0);
        CameraManager.Instance.ResetCameraAngleVertical(0);
        CinematicBandsManager.Instance.HideCinematicBands(2f);
    }

    /// <summary>
    /// Any text at all counts as enough; an empty field returns false.
    /// </summary>
    public bool CheckIfEnoughChar()
    {
        if(paperInput.text.Length > 0)
        {
            return true;
        }
        return false;
    }

    public void StartCinematic()
    {
        // An empty message stops here, so no state changes and the button stays visible.
        if (!CheckIfEnoughChar())
        {
            return;
        }
        inputMessage.ValidateMessage();

        isWriting = false;
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

        startDirector.Play();

        TutorielDisplayManager.Instance.HideTutoMessage(TutorielDisplayManager.Instance.bottomMessage, 0.25f);

        validateButton.SetActive(false);

        animChar.SetTrigger("B");

        StartCoroutine(WaitPost());

        // Playing must be set before SetCursor(1), because SetCursor checks Menuing first and
        // would otherwise unlock the cursor again.
        GameState.Instance.currentState = GameState.gameState.Playing;

        CursorManager.Instance.SetCursor(1);

        MainMenuManager.Instance.isMainMenu = false;
    }

    public void Update()
    {
        if (this.isWriting)
        {
            // With mouse or keyboard, focus is forced back onto the field every frame, and the
            // on-screen keyboard is hidden if it is showing.
            if (InputManager.Instance.isMouse)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(paperInput.gameObject);

                if (Microsoft.MixedReality.Toolkit.Experimental.UI.NonNativeKeyboard.Instance.gameObject.activeInHierarchy)
                {
                    Microsoft.MixedReality.Toolkit.Experimental.UI.NonNativeKeyboard.Instance.gameObject.SetActive(false);
                }
            }
            else
            {

                if (!Microsoft.MixedReality.Toolkit.Experimental.UI.NonNativeKeyboard.Instance.gameObject.activeInHierarchy)
                {
                    Microsoft.MixedReality.Toolkit.Experimental.UI.NonNativeKeyboard.Instance.gameObject.SetActive(true);
                }

                // Selection is refreshed only when nothing or the text field itself is selected,
                // so a key the joystick user has moved to keeps its focus.
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null ||
                UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == paperInput.gameObject)
                {
                    Microsoft.MixedReality.Toolkit.Experimental.UI.NonNativeKeyboard.Instance.RefreshSelection();
                }
            }

            // Either Enter key submits, but only with non-empty text.
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                if (CheckIfEnoughChar())
                {
                    StartCinematic();
                }
            }

            CheckLetterCount();
        }
    }

    private void CheckLetterCount()
    {
        // Shows the count as length over limit, for example "12/140" with 12 characters and a
        // limit of 140.
        charCountText.SetText(paperInput.text.Length.ToString() + "/" + paperInput.characterLimit.ToString());
    }
    IEnumerator WaitStart()
    {
        yield return null;
        PlayerManager.Instance.FreezePlayer();
    }

    IEnumerator WaitPost()
    {
        yield return new WaitForSeconds(1f);
    }

}

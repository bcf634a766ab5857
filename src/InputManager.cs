/*
 * Wraps Rewired player 0 behind named getters for movement, camera, UI and buttons, and tracks
 * whether mouse and keyboard or a joystick was used last. Update checks the last active controller
 * each frame and, when it changes, sets isMouse and asks CameraManager to change sensitivity.
 * FreezePlayerInput makes the movement and mouse movement getters return 0, while the camera, UI
 * and button getters keep reading input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using DG.Tweening;

public class InputManager : MonoBehaviour
{
    public static InputManager Instance { get; private set; }

    [HideInInspector] public bool isMouse = true;
    [HideInInspector] public bool isCasual = true;
    Rewired.Player rewiredPlayer;
    [HideInInspector] public float cameraSensitivityOption = 1f;
    [HideInInspector] public float planeSensitivityOption = 1f;
   public Camera cam;
    public CameraManager camManager;
    public PlayerMovementPlane playerMovManager;

    [HideInInspector] public bool cameraYInvertOption;
    [HideInInspector] public bool planeYInvertOption;

    Controller lastActiveController;

    [HideInInspector] public bool forceForward;
    private bool playerInputFreeze;
    private bool jumpDown = true;
    void Awake()
    {
        cameraYInvertOption = false;
        planeYInvertOption = false;
        Instance = this;
    }

    void Start()
    {
        // Player 0 is the only Rewired player that any getter reads.
        rewiredPlayer = ReInput.players.GetPlayer(0);
        isCasual = true;
    }

    void Update()
    {
        ControllerCheck();
    }

    public void FreezePlayerInput()
    {
        playerInputFreeze = true;
    }
    public void DeFreezePlayerInput()
    {
        playerInputFreeze = false;
    }

    void ControllerCheck()
    {
        // This runs only when the last active controller differs from the stored one, so the
        // sensitivity change happens once per switch, not every frame.
        if(rewiredPlayer.controllers.GetLastActiveController() != lastActiveController)
        {
            lastActiveController = rewiredPlayer.controllers.GetLastActiveController();

            // Controller types other than mouse, keyboard or joystick leave isMouse unchanged,
            // though ChangeInputBehavior still runs.
            if(lastActiveController.type == ControllerType.Mouse || lastActiveController.type == ControllerType.Keyboard)
            {
                isMouse = true;
            }
            else if(lastActiveController.type == ControllerType.Joystick)
            {
                isMouse = false;
            }

            ChangeInputBehavior();
        }
    }

    void ChangeInputBehavior()
    {
        camManager.ChangeSensitivity();
    }

    public float GetHorizontalMovement()
    {
        if (playerInputFreeze == false)
        {
            return rewiredPlayer.GetAxis("HorizontalMovement");
        }
        else
        {
            return 0f;
        }
    }

    public float GetVerticalMovement()
    {
        // forceForward is checked before the freeze, so it returns 1 even while input is frozen.
        if (forceForward)
        {
            return 1f;
        }
        if (playerInputFreeze == false)
        {
            return rewiredPlayer.GetAxis("VerticalMovement");
        }
        else
        {
            return 0f;
        }
    }

    /// <summary>
    /// A left mouse click on this frame makes the result false even if another key was also
    /// pressed, so clicks never count as any key.
    /// </summary>
    public bool GetAnyKey()
    {
        if(Input.GetMouseButtonDown(0))
        {
            return false;
        }
        return (Input.anyKeyDown) ;
    }

    public bool GetUpgradeMenu()
    {
        return (rewiredPlayer.GetButtonDown("UpgradeMenu"));
    }

    /// <summary>
    /// Reads the raw axes with a 0.2 dead zone, ignoring both the freeze and forceForward; for
    /// example, a stick at -0.5 vertical counts as movement, but 0.1 does not.
    /// </summary>
    public bool GetAnyPlayerMovement()
    {
        bool anyMovement = false;
        if(Mathf.Abs(rewiredPlayer.GetAxis("VerticalMovement")) > 0.2f)
        {
            anyMovement = true;
        }
        if(Mathf.Abs(rewiredPlayer.GetAxis("HorizontalMovement")) > 0.2f)
        {
            anyMovement = true;
        }
        return anyMovement;
    }

    public float GetHorizontalMouseMovement()
    {
        if (playerInputFreeze == false)
        {
            return rewiredPlayer.GetAxis("HorizontalMouseMovement");
        }
        else
        {
            return 0f;
        }
    }

    public float GetVerticalMouseMovement()
    {
        if (playerInputFreeze == false)
        {
            // The axis is negated, so a positive raw value gives a negative result.
            return -rewiredPlayer.GetAxis("VerticalMouseMovement");
        }
        else
        {
            return 0f;
        }
    }

    public float GetHorizontalCam()
    {
        return rewiredPlayer.GetAxis("HorizontalCam");
    }

    public float GetVerticalCam()
    {
        return rewiredPlayer.GetAxis("VerticalCam");
    }

    public bool GetFreeLook()
    {
        return rewiredPlayer.GetButton("FreeLook");
    }
    
    public bool GetLike()
    {
        return rewiredPlayer.GetButtonDown("Like");
    }

    /// <summary>
    /// Like GetGliding, this counts the axis as pressed only above 0.2, so negative values never
    /// count.
    /// </summary>
    public bool GetDiving()
    {
        if (rewiredPlayer.GetAxis("Diving") > 0.2f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetGliding()
    {
        if (rewiredPlayer.GetAxis("Gliding") > 0.2f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetReset()
    {
        if (rewiredPlayer.GetButtonDown("Reset"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetCancel()
    {
        if (rewiredPlayer.GetButtonDown("Cancel"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetTransform()
    {
        if (rewiredPlayer.GetButtonDown("Transform"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The three jump getters report the button held, released on this frame and pressed on this
    /// frame.
    /// </summary>
    public bool GetJump()
    {
        if (rewiredPlayer.GetButton("Jump"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public bool GetJumpUp()
    {
        if (rewiredPlayer.GetButtonUp("Jump"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public bool GetJumpDown()
    {
        if (rewiredPlayer.GetButtonDown("Jump"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clears jumpDown for 0.03 seconds; no getter reads the flag.
    /// </summary>
    IEnumerator WaitPressDown()
    {
        jumpDown = false;
        yield return new WaitForSeconds(0.03f);
        jumpDown = true;
    }

    public Quaternion GetViewpointRotation(bool onlyYaw)
    {
        if (cam != null)
        {
            if (onlyYaw)
            {
                // Keeps only the camera's yaw about world up, so a camera pitched down 30 degrees
                // and turned 90 degrees yields a 90 degree turn with no pitch.
                return Quaternion.AngleAxis(cam.transform.rotation.eulerAngles.y, Vector3.up);
            }
            else
            {
                return cam.transform.rotation;
            }
        }
        else
        {
            // Without a camera the rotation is identity.
            return Quaternion.identity;
        }
    }
    public bool GetStart()
    {
        if (rewiredPlayer.GetButtonDown("Start"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetRotationBoost()
    {
        if (rewiredPlayer.GetButton("RotationBoost"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetSubmit()
    {
        if(rewiredPlayer.GetButtonDown("Submit"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetRightShoulder()
    {
        if(rewiredPlayer.GetButtonDown("ShoulderRight"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetLeftShoulder()
    {
        if(rewiredPlayer.GetButtonDown("ShoulderLeft"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the axis only on the frame the button goes down in either direction, so holding a
    /// direction moves one step, not one per frame; otherwise it returns 0.
    /// </summary>
    public float GetHorizontalUI()
    {
        if (rewiredPlayer.GetButtonDown("HorizontalUI") || rewiredPlayer.GetNegativeButtonDown("HorizontalUI"))
        {
            return rewiredPlayer.GetAxis("HorizontalUI");
        }
        else
        {
            return 0f;
        }
    }

    public float GetVerticalUI()
    {
        if (rewiredPlayer.GetButtonDown("VerticalUI") || rewiredPlayer.GetNegativeButtonDown("VerticalUI"))
        {
            return rewiredPlayer.GetAxis("VerticalUI");
        }
        else
        {
            return 0f;
        }
    }
}

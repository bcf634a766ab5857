/*
 * Shows the end-of-demo credits panel and lets the player keep playing or quit. EndDemoTrigger
 * calls RollCredits, which stores the teleport point and the ending camera, fades the panel in and
 * turns on input after a delay. Update then sends jump to KeepPlaying and reset to QuitTheGame.
 * KeepPlaying needs the stored values to move the player and release the ending camera, so it must
 * only run after RollCredits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Cinemachine;

public class EndDemoCredit : MonoBehaviour
{
    public CanvasGroup cG;
    private bool checkForInput;

    public static EndDemoCredit Instance { get; private set; }
    private Tween cGTween;
    private GameObject tpPos;
    private CinemachineVirtualCamera endVCam;

    private void Start()
    {
        // Instance is set in Start, not Awake, so it is null until this object has started.
        Instance = this;
        cG.alpha = 0;
        cG.gameObject.SetActive(false);
    }

    public void RollCredits(GameObject teleportationPos, CinemachineVirtualCamera endVcam)
    {
        tpPos = teleportationPos;
        endVCam = endVcam;
        StartCoroutine(WaitForCredits());
        // The tween drives x from 0 to 1 over one second and alpha follows it with an out-quart
        // ease.
        cGTween = DOTween.To(x => cG.alpha = Mathf.Lerp(0, 1, x), 0, 1, 1f).SetEase(Ease.OutQuart);
        GameState.Instance.currentState = GameState.gameState.CantPause;
        cG.gameObject.SetActive(true);
        CursorManager.Instance.SetCursor(0);
        SoundManager.Instance.SetMenuEffect(1);
    }

    public void QuitTheGame()
    {
        StartCoroutine(WaitQuit());
    }

    public void KeepPlaying()
    {
        checkForInput = false;
        // checkForInput is cleared first so Update stops calling KeepPlaying or QuitTheGame. Alpha
        // goes from 1 to 0 over 0.15 s, and the panel is deactivated only when the fade completes.
        cGTween = DOTween.To(x => cG.alpha = Mathf.Lerp(1, 0, x), 0, 1, 0.15f).SetEase(Ease.OutBounce).OnComplete(() => cG.gameObject.SetActive(false));
        GamePause.Instance.ResumeTheGame(0.5f, 0.01f);
        CursorManager.Instance.SetCursor(1);
        GameState.Instance.currentState = GameState.gameState.Playing;
        SoundManager.Instance.SetMenuEffect(0);
        TeleportPlayer();
        // Dropping the priority from the 10000 set by EndDemoTrigger to -1 lets other virtual
        // cameras take over.
        endVCam.Priority = -1;
    }

    private void TeleportPlayer()
    {
        
        GameObject go = PlayerManager.Instance.gameObject;
        go.transform.position = tpPos.transform.position;
        go.GetComponent<Rigidbody>().velocity = Vector3.zero;
        go.GetComponent<Rigidbody>().transform.forward = tpPos.transform.forward;
        go.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        PlayerManager.Instance.TransformToPlane(1);

        // Forward is applied again after TransformToPlane so that the plane ends up facing the
        // teleport point's direction.
        go.GetComponent<Rigidbody>().transform.forward = tpPos.transform.forward;
        // Yaw is measured from -Z about the up axis and mapped from -180..180 to 0..1, then to
        // degrees. Facing +X gives an angle of -90, a posAngle of 0.25 and an axis value of 90.
        float angle = Vector3.SignedAngle(-Vector3.forward, go.GetComponent<Rigidbody>().transform.forward, Vector3.up);

        float posAngle = Mathf.InverseLerp(-180f, 180f, angle);

        CameraManager.Instance.VcamPlane.m_XAxis.Value = posAngle * 360;

        
    }

    

    private void Update()
    {
        if(checkForInput)
        {
            if(InputManager.Instance.GetJumpDown())
            {
                KeepPlaying();
            }
            else if(InputManager.Instance.GetReset())
            {
                QuitTheGame();
            }
        }
    }

    private IEnumerator WaitForCredits()
    {
        // The wait uses real time, so the 1.5 s delay is unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(1.5f);
        checkForInput = true;
    }

    public void OpenSteamURL()
    {
        Application.OpenURL("https://store.steampowered.com/app/1617230/Paper_Sky/");
    }

    private IEnumerator WaitQuit()
    {
        // Waits 0.25 s of scaled time before quitting the application.
        yield return new WaitForSeconds(0.25f);
        Application.Quit();
    }
}

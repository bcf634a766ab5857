/*
 * When a collider on layer 8 enters, makes endVCam live with a seven-second default blend and
 * blocks pausing. After four seconds it asks EndDemoCredit to roll the credits, passing this
 * teleport point and camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class EndDemoTrigger : MonoBehaviour
{
    public CinemachineVirtualCamera endVCam;
    public GameObject teleportationPos;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer != 8)
        {
            return;
        }

        EndTheDemo();
    }

    private void EndTheDemo()
    {
        CameraTransition();
        StartCoroutine(WaitCredits());
        GameState.Instance.currentState = GameState.gameState.CantPause;

    }

    private void CameraTransition()
    {
        CameraManager.Instance.brain.m_DefaultBlend.m_Time = 7;
        endVCam.Priority = 10000;
    }

    private IEnumerator WaitCredits()
    {
        yield return new WaitForSeconds(4f);
        EndDemoCredit.Instance.RollCredits(teleportationPos, endVCam);
    }
}

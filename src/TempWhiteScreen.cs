/*
 * When a layer 8 collider first enters, it saves the player's velocity and rotation and fades the
 * screen to white. After 0.25 seconds it starts pinning the player to a fixed point every frame.
 * Holding lasts until the scene transition manager reports it can resume. Then it switches worlds,
 * fades the white out, restores the saved velocity and disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TempWhiteScreen : MonoBehaviour
{
    private bool isTriggered;
    private bool isEnabled;
    public Transform posToKeepPlayer;

    public SwitchWorld switchWorld;

    private Vector3 velocityMem;
    private Quaternion rotationMem;


    private void OnTriggerEnter(Collider other)
    {
        // isTriggered stops repeated entries from overwriting the saved motion while a switch is
        // pending.
        if(!isTriggered && other.gameObject.layer == 8)
        {
            GetPlayerMovementData();
            WhiteOut();
            StartCoroutine(WaitPlayerFreeze());
            isTriggered = true;
        }
    }

    private void Update()
    {
        if(!isEnabled)
        {
            return;
        }
        HoldPlayer();
    }

    // Mem
    private void GetPlayerMovementData()
    {
        velocityMem = PlayerManager.Instance.rb.velocity;
        rotationMem = PlayerManager.Instance.rb.rotation;
    }

    private void WhiteOut()
    {
        ScreenColor.Instance.ShowColor(Color.white, 0.2f);
    }

    private void HoldPlayer()
    {
        // Position and rotation are rewritten every frame so physics cannot move the player while
        // the screen is white.
        PlayerManager.Instance.rb.position = posToKeepPlayer.position;
        PlayerManager.Instance.rb.rotation = rotationMem;
        if (SceneTransitionManager.Instance.canResumePlay)
        {
            // Clearing the flag consumes it, so this branch runs once per resume signal.
            SceneTransitionManager.Instance.canResumePlay = false;
            switchWorld.SwitchNewWorld();
            ScreenColor.Instance.HideColor(Color.white, 0.5f, 0.35f);
            isTriggered = false;
            // Disabling stops Update; isEnabled stays true.
            this.enabled = false;

            GameState.Instance.currentState = GameState.gameState.Playing;
            PlayerManager.Instance.rb.velocity = velocityMem;
        }
        
    }

    IEnumerator WaitPlayerFreeze()
    {
        yield return new WaitForSeconds(0.25f);
        isEnabled = true;
    }
}

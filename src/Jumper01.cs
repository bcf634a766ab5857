/*
 * GoAnim fires the GO animation trigger, then 0.01 seconds later resets the ball's jump lerp,
 * zeroes its velocity and applies an impulse of strength toward directionTr, so the launch ignores
 * earlier motion.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Jumper01 : MonoBehaviour
{
    public Animator anim;
    public float strength = 1;
    public Transform directionTr;
    public void GoAnim()
    {
        anim.SetTrigger("GO");
        StartCoroutine(WaitDo());
    }

    IEnumerator WaitDo()
    {
        yield return new WaitForSeconds(0.01f);
        PlayerManager.Instance.pMBall.ResetJumpLerp();
        PlayerManager.Instance.pMBall.rb.velocity = Vector3.zero;
        PlayerManager.Instance.pMBall.rb.AddForce((directionTr.position - PlayerManager.Instance.pMBall.rb.position).normalized * strength, ForceMode.Impulse);
    }
}

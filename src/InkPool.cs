/*
 * While an object on layer 8 without a CloudPostBalise stays in the trigger, ink is painted and
 * the player's ball is slowed every physics step; leaving restores the ink and the ball's speed.
 */
using DG.Tweening;
using UnityEngine;

public class InkPool : MonoBehaviour
{
    private void OnTriggerStay(Collider other)
    {
        if(other.gameObject.layer == 8 && other.gameObject.GetComponent<CloudPostBalise>() == null)
        {
            MeshPainter.Instance.PaintInk(Vector3.up, 1);

                        PlayerManager.Instance.pMBall.SlowBallInWater();
        }
        
    }

    private void OnTriggerExit(Collider other)
    {
         if(other.gameObject.layer == 8 && other.gameObject.GetComponent<CloudPostBalise>() == null)
        {
        MeshPainter.Instance.RecoverInk();
        PlayerManager.Instance.pMBall.ResetSlowBallInWater();
        }
    }
}

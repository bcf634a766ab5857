/*
 * When a layer 8 collider enters this trigger, it pushes the PlayerManager rigidbody along its
 * current velocity for boostTime seconds and pulses the plane's uplift shape at the same time.
 */
using DG.Tweening;
using UnityEngine;

public class ParkourBoost : MonoBehaviour
{
    public float boostStrength = 1f;
    public float boostTime = 0.5f;
    private Tween boostTween;
    private Tween visualTween;

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.gameObject.layer == 8)
        {
            boostTween = DOTween.To(() => 0f, x =>
            {
                // The setter runs on every fixed update while the tween plays, so each step adds
                // an impulse of boostStrength along the current velocity.
                PlayerManager.Instance.rb.AddForce(PlayerManager.Instance.rb.velocity.normalized * boostStrength, ForceMode.Impulse);

            }, 1f, boostTime).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed);

            visualTween = DOTween.To(() => 0f, x =>
            {
                // Two yoyo loops send the uplift target from 0 to 2 and back, and Uplift clamps it
                // to 1.
                PaperShapeKey.Instance.Uplift(x * 2f);

            }, 1f, boostTime).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).SetUpdate(UpdateType.Late);
        }
    }
}

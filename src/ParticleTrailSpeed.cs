using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The plane's speed trails: emit above a speed, and move to a dive position while diving.
/// </summary>
public class ParticleTrailSpeed : MonoBehaviour
{
    public List<ParticleSystem> trails;
    public Vector3 diveLocalPosition;
    public float moveDuration = 0.3f;

    private Vector3 defaultLocalPosition;
    private Tween moveTween;

    void Awake()
    {
        defaultLocalPosition = transform.localPosition;
    }

    public void ActivatePs()
    {
        foreach (var trail in trails)
        {
            if (!trail.isEmitting)
                trail.Play();
        }
    }

    /// <summary>
    /// Stops emitting; particles already out fade on their own.
    /// </summary>
    public void DeActivatePs()
    {
        foreach (var trail in trails)
        {
            if (trail.isEmitting)
                trail.Stop();
        }
    }

    /// <summary>
    /// Stops at once and clears the particles already out, for a change of form.
    /// </summary>
    public void ForceDisablePs()
    {
        foreach (var trail in trails)
        {
            trail.Stop();
            trail.Clear();
        }
    }

    public void MovePsToDive()
    {
        MoveTo(diveLocalPosition);
    }

    public void ResetPsPos()
    {
        MoveTo(defaultLocalPosition);
    }

    void MoveTo(Vector3 target)
    {
        moveTween.Kill();
        Vector3 start = transform.localPosition;
        moveTween = DOTween.To(x => transform.localPosition = Vector3.Lerp(start, target, x), 0, 1, moveDuration).SetEase(Ease.OutQuad);
    }
}

/*
 * Drives the blend shapes of the plane mesh and its upgrade parts. DOTween animations handle the
 * hit deformation, retract, glide and morph, and plain per-call updates handle uplift, pitch and
 * turning. The shape tweens share one shapeTween slot, so starting one completes and kills
 * whichever is running. The hit deformation has its own slot and can overlap them. The static
 * Instance lets other scripts, such as ParkourBoost, reach the active copy.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PaperShapeKey : MonoBehaviour
{
    //Plane skinnedMeshRenderer that has the blendshapes
    public SkinnedMeshRenderer skinnedMesh;
    /// <summary>
    /// These parts mirror only the tweened shapes; Uplift, PitchState and TurnMovement write to
    /// skinnedMesh alone.
    /// </summary>
    public List<SkinnedMeshRenderer> upgradePartsMesh;
    //Establish the tween the shape key will be tied to
    private Tween shapeTween;
    //Establish a tween for the deformation on hit
    private Tween deformationTween;

    public Animator planeAnimator;

    /// <summary>
    /// Accumulated turn weights, each kept between 0 and 100 and written directly to blend shapes 4
    /// to 7.
    /// </summary>
    private float turnXR;
    private float turnXL;
    private float turnYUp;
    private float turnYDown;

    /// <summary>
    /// Smoothed uplift between 0 and 1, moved a fifth of the way toward each new target.
    /// </summary>
    private float currentUpliftValue;
    /// <summary>
    /// Assigned in Awake, so the last copy to wake becomes the one others reach.
    /// </summary>
    public static PaperShapeKey Instance {get; private set;}

    void Awake()
    {
        Instance = this;
    }

    /*
    Blendshapes
    0 - Deformation
    1 - Retract
    2 - Glide
    3 - Morph
    4 - TurnXL
    5 - TurnXR
    6 - TurnYUp
    7 - TurnYDown
    8 - Uplift
    */

    public void FrontHit()
    {
        //Kill any tweens before continuing
        KillDeformationTween();
        //Set our new tween
        deformationTween = DOTween.To(() => 0f, x =>
        {
            // x runs from 0 to 1 over 0.05 seconds and is scaled to the 0 to 100 weight range. The
            // shape stays at full weight once the tween ends.
            skinnedMesh.SetBlendShapeWeight(0, Mathf.Lerp(0f, 100f, x));
            foreach (var part in upgradePartsMesh)
            {
                part.SetBlendShapeWeight(0, Mathf.Lerp(0f, 100f, x));
            }
        }, 1f, 0.05f);
    }

    public void MeshRecover()
    {
    }

    public void Retract()
    {
        KillTween();
        // Always eases from 0 to full weight over 0.25 seconds, whatever the shape's current
        // weight is.
        shapeTween = DOTween.To(() => 0f, x =>
        {
            skinnedMesh.SetBlendShapeWeight(1, Mathf.Lerp(0f, 100f, x));
            foreach (var part in upgradePartsMesh)
            {
                part.SetBlendShapeWeight(1, Mathf.Lerp(0f, 100f, x));
            }

        }, 1f, 0.25f);
    }

    public void RewindRetract()
    {
        KillTween();
        // KillTween first completes any running shape tween, and this tween always starts from
        // weight 100.
        shapeTween = DOTween.To(() => 1f, x =>
        {
            skinnedMesh.SetBlendShapeWeight(1, Mathf.Lerp(0f, 100f, x));
            foreach (var part in upgradePartsMesh)
            {
                part.SetBlendShapeWeight(1, Mathf.Lerp(0f, 100f, x));
            }

        }, 0f, 0.35f);
    }

    public void Glide()
    {
        KillTween();
        shapeTween = DOTween.To(() => 0f, x =>
        {
            skinnedMesh.SetBlendShapeWeight(2, Mathf.Lerp(0f, 100f, x));
            foreach (var part in upgradePartsMesh)
            {
                part.SetBlendShapeWeight(2, Mathf.Lerp(0f, 100f, x));
            }

        }, 1f, 0.25f);
    }

    public void RewindGlide()
    {
        KillTween();
        shapeTween = DOTween.To(() => 1f, x =>
        {
            skinnedMesh.SetBlendShapeWeight(2, Mathf.Lerp(0f, 100f, x));
            foreach (var part in upgradePartsMesh)
            {
                part.SetBlendShapeWeight(2, Mathf.Lerp(0f, 100f, x));
            }

        }, 0f, 0.35f);
    }

    public Tween Morph()
    {
        KillTween();
        shapeTween = DOTween.To(() => 0f, x =>
        {
            skinnedMesh.SetBlendShapeWeight(3, Mathf.Lerp(0f, 100f, x));
            foreach (var part in upgradePartsMesh)
            {
                part.SetBlendShapeWeight(3, Mathf.Lerp(0f, 100f, x));
            }

        }, 1f, 0.285f).SetEase(Ease.InSine).SetUpdate(UpdateType.Late);

        // The tween is returned so callers can wait on the morph or chain onto it. It runs in
        // LateUpdate with an InSine ease.
        return shapeTween;
    }

    public void ResetMorph()
    {
        KillTween();
        shapeTween = DOTween.To(() => 1f, x =>
        {
            skinnedMesh.SetBlendShapeWeight(3, Mathf.Lerp(0f, 100f, x));
            foreach (var part in upgradePartsMesh)
            {
                part.SetBlendShapeWeight(3, Mathf.Lerp(0f, 100f, x));
            }

        }, 0f, 0.25f).SetEase(Ease.OutQuart).SetUpdate(UpdateType.Late);
    }

    public void Uplift(float upliftValue)
    {
        // Each call moves a fifth of the remaining gap. From 0 toward a target of 1, the value
        // goes to 0.2, then 0.36, then 0.488.
        currentUpliftValue = Mathf.Clamp01(currentUpliftValue + ((upliftValue - currentUpliftValue) / 5f));
        skinnedMesh.SetBlendShapeWeight(8, Mathf.Lerp(0f, 100f, Mathf.Clamp01(currentUpliftValue)));
        // The material receives the raw target clamped to 0 to 1, not the smoothed value, so it
        // responds immediately.
        PlayerManager.Instance.mRPlane.sharedMaterial.SetFloat("_UpliftLerp", Mathf.Clamp01(upliftValue));
    }

    public void PitchState(float pitchValue)
    {
        // Negative pitch drives glide (shape 2) and positive pitch drives retract (shape 1), each
        // up to half weight. Pitch -1 gives glide 50 and retract 0. These writes overwrite
        // whatever the tweens last set.
        skinnedMesh.SetBlendShapeWeight(2, Mathf.Lerp(0f, 100f, (Mathf.Clamp01(-pitchValue) * 0.5f)));
        skinnedMesh.SetBlendShapeWeight(1, Mathf.Lerp(0f, 100f, (Mathf.Clamp01(pitchValue) * 0.5f)));
    }

    public void TurnMovement(Vector2 movVec)
    {
        //Set our new values
        float newTurnXR = 0f;
        float newTurnXL = 0f;
        float newTurnYUp = 0f;
        float newTurnYDown = 0f;

        //Right input x
        if (movVec.x >= 0.2f)
        {
            // Both branches use the same formula. Right input makes newTurnXR positive and
            // newTurnXL negative, and left input does the reverse. At x = 1 and a deltaTime of
            // 0.02, turnXR grows by 2.5 per call.
            newTurnXR = movVec.x * 1.25f * Time.deltaTime * 100f;
            newTurnXL = (-movVec.x * 1.25f) * Time.deltaTime * 100f;

        }
        //Left input
        else if (movVec.x < -0.2f)
        {
            newTurnXR = movVec.x * 1.25f * Time.deltaTime * 100f;
            newTurnXL = (-movVec.x * 1.25f) * Time.deltaTime * 100f;
        }

        //Easing turn value back without input
        else
        {
            // Inside the dead zone, where x is between -0.2 and 0.2, the weights decay toward 0
            // and the new deltas stay 0.
            turnXR = Mathf.Lerp(turnXR, 0f, Time.deltaTime * 1f);
            turnXL = Mathf.Lerp(turnXL, 0f, Time.deltaTime * 1f);
        }

        //Up input
        if (movVec.y >= 0.1f)
        {
            // Up input raises TurnYDown and lowers TurnYUp at twice that rate. At y = 1 and a
            // deltaTime of 0.02, that is +2 and -4 per call. Down input mirrors this.
            newTurnYUp = (-movVec.y * 2f) * Time.deltaTime * 100f;
            newTurnYDown = (movVec.y) * Time.deltaTime * 100f;

        }
        //Down input
        else if (movVec.y < -0.1f)
        {
            newTurnYUp = (-movVec.y) * Time.deltaTime * 100f;
            newTurnYDown = (movVec.y * 2f) * Time.deltaTime * 100f;
        }
        //Easing up value back without input
        else
        {
            turnYUp = Mathf.Lerp(turnYUp, 0f, Time.deltaTime * 1f);
            // Without vertical input, turnYDown decays three times faster than turnYUp.
            turnYDown = Mathf.Lerp(turnYDown, 0f, (Time.deltaTime * 3f));
        }

        // Clamping keeps each weight between 0 and 100, so the opposing shape of a pair bottoms
        // out at 0 while the pushed one saturates at 100.
        turnXR = Mathf.Clamp(turnXR + newTurnXR, 0, 100f);
        turnXL = Mathf.Clamp(turnXL + newTurnXL, 0, 100f);
        turnYUp = Mathf.Clamp(turnYUp + newTurnYUp, 0, 100f);
        turnYDown = Mathf.Clamp(turnYDown + newTurnYDown, 0, 100f);

        skinnedMesh.SetBlendShapeWeight(4, turnXL);
        skinnedMesh.SetBlendShapeWeight(5, turnXR);
        skinnedMesh.SetBlendShapeWeight(6, turnYUp);
        skinnedMesh.SetBlendShapeWeight(7, turnYDown);
    }

    private void KillTween()
    {
        //If the tween is currently playing, let's stop it
        if (shapeTween != null && shapeTween.IsActive())
        {
            // Kill(true) completes the tween before killing it, so its shape jumps to the end
            // weight instead of stopping partway.
            shapeTween.Kill(true);
            shapeTween = null;
        }
    }
    private void KillDeformationTween()
    {
        //If the tween is currently playing, let's stop it
        if (deformationTween != null && deformationTween.IsActive())
        {
            // Completes the tween the same way KillTween does, but for the hit-deformation slot
            // only.
            deformationTween.Kill(true);
            deformationTween = null;
        }
    }
}

/*
 * Drives a full-screen transition from one value, transitionValue, where 1 means no effect and
 * lower values show it. StartTransition and EndTransition tween that value between 1 and 0, Update
 * shows or hides transitionGO to match, and OnRenderImage blits the camera image through mat with
 * _Cutoff taken from the value while transitionGO is active.
 */
using DG.Tweening;
using UnityEngine;

[ExecuteInEditMode]
public class PPTransitionManager : MonoBehaviour
{
    public static PPTransitionManager Instance { get; private set; }

    public Material mat;
    public float transitionValue;

    public GameObject transitionGO;
    private Tween transitionTween;

    private void Awake()
    {
        Instance = this;
        transitionValue = 1;
    }

    private void Update()
    {
        if (transitionValue >= 1 && transitionGO.activeInHierarchy)
        {
            transitionGO.SetActive(false);
            // Returning here skips the _Cutoff write on the frame the object is hidden.
            return;
        }

        if (transitionValue < 1 && !transitionGO.activeInHierarchy)
        {
            transitionGO.SetActive(true);
        }

        mat.SetFloat("_Cutoff", transitionValue);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // While hidden, the image passes through unchanged.
        if (!transitionGO.activeInHierarchy)
        {
            Graphics.Blit(source, destination);
            return;
        }

        mat.SetFloat("_Cutoff", transitionValue);
        Graphics.Blit(source, destination, mat);
    }

    public void StartTransition(float duration)
    {
        transitionTween.Kill();
        // SetUpdate(true) makes the tween ignore Time.timeScale, so the transition still plays
        // while the game is paused.
        transitionTween = DOTween.To(x =>
        {
            transitionValue = x;
        }, 1, 0, duration).SetEase(Ease.Linear).SetUpdate(true);
    }

    public void EndTransition(float duration)
    {
        transitionTween.Kill();
        transitionTween = DOTween.To(x =>
        {
            transitionValue = x;
        }, 0, 1, duration).SetEase(Ease.Linear).SetUpdate(true);
    }

}

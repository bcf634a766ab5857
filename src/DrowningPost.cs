/*
 * Runs the camera image through mat every frame with _LerpValue set from drowningLerp, in edit
 * mode as well as play mode. Awake publishes a static Instance.
 */
using UnityEngine;
using MG;

[ExecuteInEditMode]
public class DrowningPost : MonoBehaviour
{
    public Material mat;
    public float drowningLerp;

    public static DrowningPost Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        mat.SetFloat("_LerpValue", drowningLerp);
        Graphics.Blit(source, destination, mat);
    }
}

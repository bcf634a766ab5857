/*
 * Passes the inverse of the camera's GPU view-projection matrix to a material, then blits the
 * rendered image through that material, also in edit mode.
 */
using UnityEngine;

/// <summary>
/// Script to add to a camera to make it able to render height fog.
/// </summary>
[ExecuteInEditMode]
public class PostProcessHeightFog : MonoBehaviour
{

    [SerializeField]
    public Camera camera;

    [SerializeField]
    public Material material;

    void OnEnable()
    {
        if (camera == null)
        {
            camera = GetComponent<Camera>();
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (camera == null)
        {
            camera = GetComponent<Camera>();
        }

        Matrix4x4 View = camera.worldToCameraMatrix;
        // Passing true marks the projection as rendering into a texture, so the matrix follows the
        // platform's Y-flip and depth conventions.
        Matrix4x4 Proj = GL.GetGPUProjectionMatrix(camera.projectionMatrix, true);
        Matrix4x4 VP = Proj * View;
        // The inverse maps clip-space positions back to world space.
        Matrix4x4 VP_Inv = Matrix4x4.Inverse(VP);

        material.SetMatrix("_Matrix_Inv_VP", VP_Inv);

        Graphics.Blit(source, destination, material);
    }
}

/*
 * Blits every rendered frame through paintPost, writing _weight into the material's _weight
 * property first.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PaintPostProcess : MonoBehaviour
{
    public float _weight = 1;

    public Material paintPost;

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        paintPost.SetFloat("_weight", _weight);

        Graphics.Blit(src, dst, paintPost);
    }
}

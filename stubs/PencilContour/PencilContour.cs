// Stand-in for the PencilContour edge camera effects (not here): keep their settings, copy the
// image through.
using UnityEngine;

public partial class PencilContour : MonoBehaviour
{
    public float sampleDistance = 1f;
    public float sensitivityDepth = 1f;

    void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
}

public partial class PencilContourV2 : MonoBehaviour
{
    void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
}

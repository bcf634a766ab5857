// Stand-in for the HexBokeh depth-of-field camera effect (not here): keeps its focal length,
// copies the image through.
using UnityEngine;

public partial class HexBokeh : MonoBehaviour
{
    public float focalLength = 10f;

    void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
}

// Stand-in for Wilberforce's Colorbleed camera effect (not here): copies the image through.
using UnityEngine;

namespace Wilberforce.Colorbleed
{
    public partial class Colorbleed : MonoBehaviour
    {
        void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
    }
}

// Stand-in for IL3DN's fog camera effect (not here): copies the image through.
using UnityEngine;

namespace IL3DN
{
    public partial class IL3DN_Fog : MonoBehaviour
    {
        void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
    }
}

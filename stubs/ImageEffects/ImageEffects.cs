// Stand-in for Unity's Standard Assets image effects (not here): camera effects that keep their
// enabled state and copy the image through unchanged.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public partial class ContrastStretch : MonoBehaviour
    {
        void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
    }

    public partial class ContrastEnhance : MonoBehaviour
    {
        void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
    }

    public partial class TiltShift : MonoBehaviour
    {
        void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
    }

    public partial class SunShafts : MonoBehaviour
    {
        void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
    }
}

// Stand-in for Kino's Fog camera effect (not here): keeps its start distance, copies the image through.
using UnityEngine;

namespace Kino
{
    public partial class Fog : MonoBehaviour
    {
        public float _startDistance = 1f;

        void OnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
    }
}

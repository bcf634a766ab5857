// Stand-in for BezierSolution's ParticlesFollowBezier (the package is not here): each frame it places
// the particles of the ParticleSystem beside it on the spline, at the fraction of their life they have lived.
using UnityEngine;

namespace BezierSolution
{
    public partial class ParticlesFollowBezier : MonoBehaviour
    {
        public BezierSpline spline;
        ParticleSystem.Particle[] buffer;

        void LateUpdate()
        {
            var ps = GetComponent<ParticleSystem>();
            if (spline == null || ps == null) return;
            int max = ps.main.maxParticles;
            if (buffer == null || buffer.Length < max) buffer = new ParticleSystem.Particle[max];
            int n = ps.GetParticles(buffer);
            for (int i = 0; i < n; i++)
            {
                float life = buffer[i].startLifetime;
                float t = life > 0f ? 1f - buffer[i].remainingLifetime / life : 0f;
                buffer[i].position = spline.GetPoint(t);
            }
            ps.SetParticles(buffer, n);
        }
    }
}

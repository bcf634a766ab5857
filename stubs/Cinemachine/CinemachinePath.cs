// Stand-in for Cinemachine's paths (the package is not here): a smooth path through waypoints, for the
// TrackedDolly. Path units run from 0 at the first waypoint to 1 per waypoint after it.
using System;
using UnityEngine;

namespace Cinemachine
{
    public abstract partial class CinemachinePathBase : MonoBehaviour
    {
        public enum PositionUnits { PathUnits, Normalized }

        public abstract float MinPos { get; }
        public abstract float MaxPos { get; }
        /// <summary>World position at a path-unit position.</summary>
        public abstract Vector3 EvaluatePosition(float pos);

        public virtual Vector3 EvaluateTangent(float pos)
        {
            const float h = 0.01f;
            return (EvaluatePosition(pos + h) - EvaluatePosition(pos - h)) / (2f * h);
        }
    }

    /// <summary>A Catmull-Rom curve through m_Waypoints (local to this transform), closed when m_Looped.</summary>
    public partial class CinemachineSmoothPath : CinemachinePathBase
    {
        [Serializable]
        public partial struct Waypoint
        {
            public Vector3 position;
        }

        public bool m_Looped;
        public Waypoint[] m_Waypoints = new Waypoint[0];

        public override float MinPos => 0f;
        public override float MaxPos => m_Waypoints.Length == 0 ? 0f : m_Looped ? m_Waypoints.Length : m_Waypoints.Length - 1;

        Vector3 Point(int i)
        {
            int n = m_Waypoints.Length;
            i = m_Looped ? ((i % n) + n) % n : Mathf.Clamp(i, 0, n - 1);
            return m_Waypoints[i].position;
        }

        public override Vector3 EvaluatePosition(float pos)
        {
            if (m_Waypoints.Length == 0) return transform.position;
            pos = m_Looped && MaxPos > 0f ? Mathf.Repeat(pos, MaxPos) : Mathf.Clamp(pos, MinPos, MaxPos);
            int i = Mathf.Min(Mathf.FloorToInt(pos), Mathf.Max(0, (int)MaxPos - 1));
            float t = pos - i;
            Vector3 p0 = Point(i - 1), p1 = Point(i), p2 = Point(i + 1), p3 = Point(i + 2);
            Vector3 local = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
            return transform.TransformPoint(local);
        }
    }
}

// Stand-in for BezierSolution (the package is not here): a spline of cubic Bézier segments through
// its child BezierPoints (in child order), closed when loop is set. A point's control points default
// to smooth Catmull-Rom handles (a sixth of the span between its neighbours) until they are set.
using System;
using UnityEngine;

namespace BezierSolution
{
    public partial class BezierSpline : MonoBehaviour
    {
        public bool loop;

        BezierPoint[] Points()
        {
            int n = 0;
            var list = new BezierPoint[transform.childCount];
            for (int i = 0; i < list.Length; i++)
            {
                var p = transform.GetChild(i).GetComponent<BezierPoint>();
                if (p != null) list[n++] = p;
            }
            if (n < list.Length) Array.Resize(ref list, n);
            return list;
        }

        /// <summary>Positions and handles, read once per query: [point, following handle, preceding handle].</summary>
        struct Curve
        {
            public Vector3[] p, f, b;
            public bool loop;
            public int Segments => p.Length < 2 ? 0 : loop ? p.Length : p.Length - 1;
        }

        Curve Read()
        {
            var pts = Points();
            int n = pts.Length;
            var c = new Curve { p = new Vector3[n], f = new Vector3[n], b = new Vector3[n], loop = loop };
            for (int i = 0; i < n; i++) c.p[i] = pts[i].position;
            for (int i = 0; i < n; i++)
            {
                c.f[i] = pts[i].hasFollowing ? pts[i].followingControlPointPosition : c.p[i] + AutoHandle(c.p, i, loop);
                c.b[i] = pts[i].hasPreceding ? pts[i].precedingControlPointPosition : c.p[i] - AutoHandle(c.p, i, loop);
            }
            return c;
        }

        static Vector3 AutoHandle(Vector3[] p, int i, bool loop)
        {
            int n = p.Length;
            Vector3 prev = i > 0 ? p[i - 1] : loop ? p[n - 1] : p[i];
            Vector3 next = i < n - 1 ? p[i + 1] : loop ? p[0] : p[i];
            return (next - prev) / 6f;
        }

        internal Vector3 AutoHandleOf(BezierPoint point, bool following)
        {
            var pts = Points();
            int i = Array.IndexOf(pts, point);
            if (i < 0) return point.position;
            var p = new Vector3[pts.Length];
            for (int k = 0; k < p.Length; k++) p[k] = pts[k].position;
            Vector3 h = AutoHandle(p, i, loop);
            return following ? p[i] + h : p[i] - h;
        }

        static void Locate(Curve c, float t, out int i, out float u)
        {
            int segs = c.Segments;
            t = c.loop ? Mathf.Repeat(t, 1f) : Mathf.Clamp01(t);
            float x = t * segs;
            i = Mathf.Min((int)x, segs - 1);
            u = x - i;
        }

        static Vector3 Eval(Curve c, float t)
        {
            if (c.p.Length == 0) return Vector3.zero;
            if (c.Segments == 0) return c.p[0];
            Locate(c, t, out int i, out float u);
            int j = (i + 1) % c.p.Length;
            float v = 1f - u;
            return v * v * v * c.p[i] + 3f * v * v * u * c.f[i] + 3f * v * u * u * c.b[j] + u * u * u * c.p[j];
        }

        static Vector3 Derivative(Curve c, float t)
        {
            if (c.Segments == 0) return Vector3.zero;
            Locate(c, t, out int i, out float u);
            int j = (i + 1) % c.p.Length;
            float v = 1f - u;
            return 3f * v * v * (c.f[i] - c.p[i]) + 6f * v * u * (c.b[j] - c.f[i]) + 3f * u * u * (c.p[j] - c.b[j]);
        }

        /// <summary>The world position at normalizedT (0 = first point, 1 = last, or back to the first when looped).</summary>
        public Vector3 GetPoint(float normalizedT)
        {
            var c = Read();
            return c.p.Length == 0 ? transform.position : Eval(c, normalizedT);
        }

        /// <summary>The curve's derivative at normalizedT (its direction is the travel direction).</summary>
        public Vector3 GetTangent(float normalizedT) => Derivative(Read(), normalizedT);

        /// <summary>The point of the spline nearest to worldPos, found by sampling (accuracy samples per segment) then refining.</summary>
        public Vector3 FindNearestPointTo(Vector3 worldPos, out float normalizedT, float accuracy = 100f)
        {
            var c = Read();
            normalizedT = 0f;
            if (c.p.Length == 0) return transform.position;
            if (c.Segments == 0) return c.p[0];
            int samples = c.Segments * Mathf.Max(2, (int)accuracy);
            float best = 0f, bestD = float.MaxValue;
            for (int k = 0; k <= samples; k++)
            {
                float t = (float)k / samples;
                float d = (Eval(c, t) - worldPos).sqrMagnitude;
                if (d < bestD) { bestD = d; best = t; }
            }
            // Golden-section search within one sample step on each side.
            float step = 1f / samples;
            float lo = best - step, hi = best + step;
            if (!c.loop) { lo = Mathf.Max(lo, 0f); hi = Mathf.Min(hi, 1f); }
            const float g = 0.618034f;
            for (int k = 0; k < 24; k++)
            {
                float a = hi - g * (hi - lo), b = lo + g * (hi - lo);
                if ((Eval(c, a) - worldPos).sqrMagnitude < (Eval(c, b) - worldPos).sqrMagnitude) hi = b; else lo = a;
            }
            float r = (lo + hi) * 0.5f;
            if ((Eval(c, r) - worldPos).sqrMagnitude < bestD) best = r;
            normalizedT = c.loop ? Mathf.Repeat(best, 1f) : Mathf.Clamp01(best);
            return Eval(c, normalizedT);
        }
    }

    /// <summary>A point of its parent BezierSpline; control points are kept relative to it, so they move with it.</summary>
    public partial class BezierPoint : MonoBehaviour
    {
        Vector3 followingLocal, precedingLocal;
        internal bool hasFollowing, hasPreceding;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        BezierSpline Spline => transform.parent == null ? null : transform.parent.GetComponent<BezierSpline>();

        public Vector3 followingControlPointPosition
        {
            get => hasFollowing ? transform.TransformPoint(followingLocal) : Spline != null ? Spline.AutoHandleOf(this, true) : position;
            set { followingLocal = transform.InverseTransformPoint(value); hasFollowing = true; }
        }

        public Vector3 precedingControlPointPosition
        {
            get => hasPreceding ? transform.TransformPoint(precedingLocal) : Spline != null ? Spline.AutoHandleOf(this, false) : position;
            set { precedingLocal = transform.InverseTransformPoint(value); hasPreceding = true; }
        }
    }
}

// Stand-in for UnityEngine's colliders (Unity is not here): Collider, BoxCollider, SphereCollider,
// MeshCollider and WheelCollider. Every shape is an axis-aligned box or a sphere in
// world space (rotation is ignored); a MeshCollider with a mesh is its mesh's world box, and rays hit
// its triangles. Physics.cs keeps the list of colliders and does the queries and contacts.
using System;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        bool _enabled = true;

        public Collider() { Physics.Register(this); }

        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }

        public Rigidbody attachedRigidbody => gameObject != null ? gameObject.GetComponentInParent<Rigidbody>() : null;

        public Bounds bounds { get { GetBox(out var c, out var e); return new Bounds(c, e * 2f); } }

        // Live: not destroyed, enabled and on an active object.
        internal bool Live => this != null && _enabled && !(this is WheelCollider) && gameObject != null && gameObject.activeInHierarchy;
        internal virtual bool IsSphere => false;
        internal virtual void GetBox(out Vector3 center, out Vector3 extents) { center = transform.position; extents = Vector3.zero; }
        internal virtual void GetSphere(out Vector3 center, out float radius) { GetBox(out center, out var e); radius = Math.Max(e.x, Math.Max(e.y, e.z)); }

        // Distance along a normalized ray to the shape; a ray starting inside the shape does not hit it.
        internal virtual bool RaycastShape(Vector3 o, Vector3 d, out float t, out Vector3 n, out int tri)
        {
            tri = -1;
            if (IsSphere) { GetSphere(out var c, out var r); return Physics.RaySphere(o, d, c, r, out t, out n); }
            GetBox(out var bc, out var be);
            return Physics.RayBox(o, d, bc, be, out t, out n);
        }

        internal static Vector3 AbsScale(Transform t) { var s = t.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void GetBox(out Vector3 c, out Vector3 e)
        {
            c = transform.TransformPoint(center);
            e = Vector3.Scale(size, AbsScale(transform)) * 0.5f;
            e = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
        }
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool IsSphere => true;
        internal override void GetSphere(out Vector3 c, out float r)
        {
            var s = AbsScale(transform);
            c = transform.TransformPoint(center);
            r = Math.Abs(radius) * Math.Max(s.x, Math.Max(s.y, s.z));
        }
        internal override void GetBox(out Vector3 c, out Vector3 e) { GetSphere(out c, out var r); e = Vector3.one * r; }
    }

    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        // The world box around the mesh's bounds; with no mesh, a unit box scaled by the object.
        internal override void GetBox(out Vector3 c, out Vector3 e)
        {
            if (sharedMesh == null) { c = transform.position; e = AbsScale(transform) * 0.5f; return; }
            Bounds b = sharedMesh.bounds;
            Vector3 min = Vector3.positiveInfinity, max = Vector3.negativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                var corner = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                var p = transform.TransformPoint(corner);
                min = Vector3.Min(min, p); max = Vector3.Max(max, p);
            }
            c = (min + max) * 0.5f; e = (max - min) * 0.5f;
        }

        internal override bool RaycastShape(Vector3 o, Vector3 d, out float t, out Vector3 n, out int tri)
        {
            var v = sharedMesh != null ? sharedMesh.vertices : null;
            var tris = sharedMesh != null ? sharedMesh.triangles : null;
            if (v == null || v.Length == 0 || tris == null || tris.Length < 3) return base.RaycastShape(o, d, out t, out n, out tri);
            t = float.MaxValue; n = Vector3.zero; tri = -1;
            GetBox(out var bc, out var be);
            if (!Physics.RayBox(o, d, bc, be + Vector3.one * 1e-4f, out _, out _) && !Physics.InBox(o, bc, be)) return false;
            var w = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) w[i] = transform.TransformPoint(v[i]);
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = w[tris[i]], e1 = w[tris[i + 1]] - a, e2 = w[tris[i + 2]] - a;
                var p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-9f) continue;
                float inv = 1f / det;
                var s = o - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                var q = Vector3.Cross(s, e1);
                float vv = Vector3.Dot(d, q) * inv;
                if (vv < 0f || u + vv > 1f) continue;
                float dist = Vector3.Dot(e2, q) * inv;
                if (dist < 0f || dist >= t) continue;
                t = dist; tri = i / 3;
                n = Vector3.Cross(e1, e2).normalized;
                if (Vector3.Dot(n, d) > 0f) n = -n;
            }
            return tri >= 0;
        }
    }

    // Wheels are not simulated: the collider only keeps its torques and takes no part in contacts.
    public partial class WheelCollider : Collider
    {
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float radius { get; set; } = 0.5f;
    }
}

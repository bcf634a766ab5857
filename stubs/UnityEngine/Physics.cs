// Stand-in for UnityEngine's Physics (Unity is not here): a plain solver over axis-aligned boxes and
// spheres. Simulate(step), called by Engine after each FixedUpdate batch, moves the rigidbodies,
// pushes their colliders out of static colliders (bounce and friction from PhysicMaterial) and sends
// OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit with GameObject.SendMessage. Raycasts hit
// the nearest box, sphere or mesh triangle. The host may call IgnoreLayerCollision to mirror the
// project's layer matrix. Engine.OnReset clears every list and setting.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        const float BounceThreshold = 2f, ContactOffset = 0.01f;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly int[] ignoredLayers = new int[32];
        static HashSet<Pair> triggers = new HashSet<Pair>();
        static Dictionary<Pair, Contact> contacts = new Dictionary<Pair, Contact>();

        static Physics() { Engine.OnReset += Reset; }

        static void Reset()
        {
            colliders.Clear(); bodies.Clear(); triggers.Clear(); contacts.Clear();
            Array.Clear(ignoredLayers, 0, 32);
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
        }

        internal static void Register(Collider c) => colliders.Add(c);
        internal static void Register(Rigidbody b) => bodies.Add(b);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers[layer1] |= 1 << layer2; ignoredLayers[layer2] |= 1 << layer1; }
            else { ignoredLayers[layer1] &= ~(1 << layer2); ignoredLayers[layer2] &= ~(1 << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignoredLayers[layer1] & (1 << layer2)) != 0;
        static bool Ignored(Collider a, Collider b) => GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);

        // ---- Raycasts ----
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction, out _);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q, out RaycastHit hit)
        {
            hit = default;
            float len = direction.magnitude;
            if (len < 1e-9f || maxDistance < 0f) return false;
            var d = direction / len;
            bool hitTriggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            bool found = false;
            float best = maxDistance;
            for (int i = 0; i < colliders.Count; i++)
            {
                var c = colliders[i];
                if (!c.Live || (c.isTrigger && !hitTriggers) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!c.RaycastShape(origin, d, out float t, out var n, out int tri) || t > best) continue;
                best = t; found = true;
                hit = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c, triangleIndex = tri };
            }
            return found;
        }

        internal static bool InBox(Vector3 p, Vector3 c, Vector3 e) =>
            Math.Abs(p.x - c.x) <= e.x && Math.Abs(p.y - c.y) <= e.y && Math.Abs(p.z - c.z) <= e.z;

        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            var m = o - c;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0f || b > 0f || b * b - cc < 0f) return false;
            t = -b - (float)Math.Sqrt(b * b - cc);
            n = (o + d * t - c).normalized;
            return true;
        }

        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 e, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float lo = c[i] - e[i], hi = c[i] + e[i];
                if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < lo || o[i] > hi) return false; continue; }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i], s = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;
            t = tmin; n[axis] = sign;
            return true;
        }

        // ---- Overlap: depth of a inside b (negative when apart) and the normal that pushes a out ----
        static float Penetration(Collider a, Collider b, out Vector3 n, out Vector3 p)
        {
            if (a.IsSphere)
            {
                a.GetSphere(out var ca, out var ra);
                if (b.IsSphere) { b.GetSphere(out var cb, out var rb); return SphereSphere(ca, ra, cb, rb, out n, out p); }
                b.GetBox(out var bc, out var be);
                return SphereBox(ca, ra, bc, be, out n, out p);
            }
            a.GetBox(out var ac, out var ae);
            if (b.IsSphere)
            {
                b.GetSphere(out var cb, out var rb);
                float depth = SphereBox(cb, rb, ac, ae, out n, out p);
                n = -n;
                return depth;
            }
            b.GetBox(out var bc2, out var be2);
            return BoxBox(ac, ae, bc2, be2, out n, out p);
        }

        static float SphereSphere(Vector3 ca, float ra, Vector3 cb, float rb, out Vector3 n, out Vector3 p)
        {
            var d = ca - cb;
            float dist = d.magnitude;
            n = dist > 1e-6f ? d / dist : Vector3.up;
            p = cb + n * rb;
            return ra + rb - dist;
        }

        static float SphereBox(Vector3 c, float r, Vector3 bc, Vector3 be, out Vector3 n, out Vector3 p)
        {
            var q = Vector3.Min(Vector3.Max(c, bc - be), bc + be);
            var d = c - q;
            float dist = d.magnitude;
            if (dist > 1e-6f) { n = d / dist; p = q; return r - dist; }
            int axis = 0; float room = float.MaxValue, sign = 1f;
            for (int i = 0; i < 3; i++)
            {
                float off = c[i] - bc[i], left = be[i] - Math.Abs(off);
                if (left < room) { room = left; axis = i; sign = off >= 0f ? 1f : -1f; }
            }
            n = Vector3.zero; n[axis] = sign;
            p = c; p[axis] = bc[axis] + sign * be[axis];
            return r + room;
        }

        static float BoxBox(Vector3 ac, Vector3 ae, Vector3 bc, Vector3 be, out Vector3 n, out Vector3 p)
        {
            float best = float.MaxValue; int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = ae[i] + be[i] - Math.Abs(ac[i] - bc[i]);
                if (o < best) { best = o; axis = i; }
            }
            n = Vector3.zero; n[axis] = ac[axis] >= bc[axis] ? 1f : -1f;
            p = (Vector3.Max(ac - ae, bc - be) + Vector3.Min(ac + ae, bc + be)) * 0.5f;
            p[axis] = bc[axis] + n[axis] * be[axis];
            return best;
        }

        // ---- The step ----
        public static void Simulate(float step)
        {
            if (step <= 0f) return;
            colliders.RemoveAll(c => c == null);
            bodies.RemoveAll(b => b == null);
            var live = colliders.Where(c => c.Live).ToList();
            var bodyOf = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
            foreach (var c in live) bodyOf[c] = c.attachedRigidbody;
            // Only colliders with no rigidbody or a kinematic one count as static, and bodies are
            // pushed out of these alone, so two non-kinematic rigidbodies pass through each other
            // and raise no collision messages in this stub, unlike Unity, which resolves contacts
            // between dynamic bodies.
            var statics = live.Where(c => !c.isTrigger && (bodyOf[c] == null || bodyOf[c].isKinematic)).ToList();
            var touching = new Dictionary<Pair, Contact>();

            foreach (var body in bodies.Where(b => b.gameObject != null && b.gameObject.activeInHierarchy).ToList())
            {
                body.IntegrateVelocity(step);
                if (body.Simulated) Move(body, live.Where(c => !c.isTrigger && ReferenceEquals(bodyOf[c], body)).ToList(), statics, step, touching);
            }

            var overlapping = new HashSet<Pair>();
            foreach (var a in live)
            {
                var ra = bodyOf[a];
                if (ra == null) continue;
                foreach (var b in live)
                {
                    var rb = bodyOf[b];
                    if (ReferenceEquals(a, b) || ReferenceEquals(ra, rb) || (!a.isTrigger && !b.isTrigger) || Ignored(a, b)) continue;
                    if (rb != null && (overlapping.Contains(new Pair(b, a)) || triggers.Contains(new Pair(b, a)))) continue;
                    if (Penetration(a, b, out _, out _) > 0f) overlapping.Add(new Pair(a, b, ra, rb));
                }
            }

            var lastTriggers = triggers; triggers = overlapping;
            var lastContacts = contacts; contacts = touching;
            foreach (var p in lastTriggers) if (!overlapping.Contains(p)) SendTrigger(p, "OnTriggerExit");
            foreach (var p in overlapping) SendTrigger(p, lastTriggers.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var kv in lastContacts) if (!touching.ContainsKey(kv.Key)) SendCollision(kv.Key, kv.Value, "OnCollisionExit", false);
            foreach (var kv in touching) SendCollision(kv.Key, kv.Value, lastContacts.ContainsKey(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter", true);
        }

        // Moves the body in sub-steps short enough not to pass through thin colliders, resolving contacts at each.
        static void Move(Rigidbody body, List<Collider> own, List<Collider> statics, float dt, Dictionary<Pair, Contact> touching)
        {
            float size = 0.5f;
            if (own.Count > 0)
                size = own.Min(c => { if (c.IsSphere) { c.GetSphere(out _, out var r); return r; } c.GetBox(out _, out var e); return Math.Min(e.x, Math.Min(e.y, e.z)); });
            int n = Math.Clamp((int)Math.Ceiling(body.v.magnitude * dt / Math.Max(size * 0.5f, 0.01f)), 1, 16);
            float h = dt / n;
            for (int i = 0; i < n; i++)
            {
                body.transform.position += body.v * h;
                foreach (var c in own)
                    foreach (var s in statics)
                    {
                        if (Ignored(c, s)) continue;
                        float depth = Penetration(c, s, out var normal, out var point);
                        if (depth > -ContactOffset) Resolve(body, c, s, normal, depth, point, touching);
                    }
            }
        }

        static void Resolve(Rigidbody body, Collider c, Collider s, Vector3 n, float depth, Vector3 point, Dictionary<Pair, Contact> touching)
        {
            var before = body.v;
            if (depth > 0f) body.transform.position += body.ConstrainPosition(n * depth);
            float vn = Vector3.Dot(body.v, n);
            if (vn < 0f)
            {
                PhysicMaterial mc = c.sharedMaterial, ms = s.sharedMaterial;
                float e = PhysicMaterial.Combine(mc != null ? mc.bounciness : 0f, ms != null ? ms.bounciness : 0f,
                    mc != null ? mc.bounceCombine : PhysicMaterialCombine.Average, ms != null ? ms.bounceCombine : PhysicMaterialCombine.Average);
                // Only dynamic friction is read here; staticFriction of either material is never
                // used in this stub, while Unity also applies static friction.
                float mu = PhysicMaterial.Combine(mc != null ? mc.dynamicFriction : 0.6f, ms != null ? ms.dynamicFriction : 0.6f,
                    mc != null ? mc.frictionCombine : PhysicMaterialCombine.Average, ms != null ? ms.frictionCombine : PhysicMaterialCombine.Average);
                float dvn = (-vn > BounceThreshold ? -vn * e : 0f) - vn;
                body.v += n * dvn;
                Friction(body, c, n, point, mu * dvn);
                body.v = body.ConstrainPosition(body.v);
                body.w = body.ConstrainRotation(body.w);
            }
            var key = new Pair(c, s, body, null);
            if (!touching.TryGetValue(key, out var k))
                touching[key] = k = new Contact { RelativeVelocity = -before, OtherBody = s.attachedRigidbody };
            k.Normal = n; k.Point = point; k.Separation = -depth;
            k.Impulse += (body.v - before) * body.mass;
        }

        // Coulomb friction at the contact; a sphere's spin takes part, so a spinning ball rolls.
        static void Friction(Rigidbody body, Collider c, Vector3 n, Vector3 point, float maxDv)
        {
            if (maxDv <= 0f) return;
            if (!c.IsSphere)
            {
                var vt = body.v - n * Vector3.Dot(body.v, n);
                float slide = vt.magnitude;
                if (slide > 1e-6f) body.v -= vt * (Math.Min(slide, maxDv) / slide);
                return;
            }
            var r = point - body.worldCenterOfMass;
            var vc = body.v + Vector3.Cross(body.w, r);
            var vtc = vc - n * Vector3.Dot(vc, n);
            float slip = vtc.magnitude;
            if (slip < 1e-6f) return;
            var t = vtc / slip;
            var I = body.Inertia();
            float inertia = (I.x + I.y + I.z) / 3f;
            var rt = Vector3.Cross(r, t);
            float dv = Math.Min(slip / (1f + rt.sqrMagnitude * body.mass / inertia), maxDv);
            body.v -= t * dv;
            body.w -= rt * (dv * body.mass / inertia);
        }

        // ---- Messages ----
        static void Send(Collider self, Rigidbody selfBody, string message, object arg)
        {
            GameObject go = self != null ? self.gameObject : null;
            if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var bgo = selfBody != null ? selfBody.gameObject : null;
            if (bgo != null && !ReferenceEquals(bgo, go) && bgo.activeInHierarchy) bgo.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static void SendTrigger(Pair p, string message)
        {
            Send(p.A, p.BodyA, message, p.B);
            Send(p.B, p.BodyB, message, p.A);
        }

        // On exit the Collision has no contacts, impulse or velocity, as in Unity.
        static void SendCollision(Pair p, Contact k, string message, bool touching)
        {
            var own = new Collision { collider = p.B, rigidbody = k.OtherBody };
            var other = new Collision { collider = p.A, rigidbody = p.BodyA };
            if (touching)
            {
                // Each Collision carries a single contact point per collider pair in this stub,
                // the one from the last Resolve of the step, where Unity may report several
                // contacts for one pair.
                own.contacts = new[] { new ContactPoint { point = k.Point, normal = k.Normal, thisCollider = p.A, otherCollider = p.B, separation = k.Separation } };
                other.contacts = new[] { new ContactPoint { point = k.Point, normal = -k.Normal, thisCollider = p.B, otherCollider = p.A, separation = k.Separation } };
                own.impulse = k.Impulse; other.impulse = -k.Impulse;
                own.relativeVelocity = k.RelativeVelocity; other.relativeVelocity = -k.RelativeVelocity;
            }
            Send(p.A, p.BodyA, message, own);
            Send(p.B, k.OtherBody, message, other);
        }

        // A pair of colliders (A is on a rigidbody) with the bodies they had when they met.
        readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider A, B;
            public readonly Rigidbody BodyA, BodyB;
            public Pair(Collider a, Collider b, Rigidbody bodyA = null, Rigidbody bodyB = null) { A = a; B = b; BodyA = bodyA; BodyB = bodyB; }
            public bool Equals(Pair o) => ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B);
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => A.GetInstanceID() * 31 + B.GetInstanceID();
        }

        class Contact
        {
            public Vector3 Normal, Point, Impulse, RelativeVelocity;
            public float Separation;
            public Rigidbody OtherBody;
        }
    }
}

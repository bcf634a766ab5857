// Stand-in for UnityEngine's physics value types (Unity is not here): the physics enums, RaycastHit,
// ContactPoint, Collision and PhysicMaterial, filled in by the plain solver in Physics.cs.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum PhysicMaterialCombine { Average = 0, Multiply = 1, Minimum = 2, Maximum = 3 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeRotation = 112, FreezeAll = 126
    }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        // -1 unless the hit collider is a MeshCollider with a mesh.
        public int triangleIndex { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public partial struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
        public float separation { get; internal set; }
    }

    // Seen from the receiving object: collider/rigidbody are the other side's; contact normals point
    // towards the receiver.
    public partial class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = Array.Empty<ContactPoint>();
        public Vector3 impulse { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public partial class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
        public float bounciness;
        public PhysicMaterialCombine frictionCombine = PhysicMaterialCombine.Average;
        public PhysicMaterialCombine bounceCombine = PhysicMaterialCombine.Average;

        public PhysicMaterial(string name) { this.name = name; }

        // Unity's rule: the combine mode with the higher priority (Average < Minimum < Multiply < Maximum) wins.
        internal static float Combine(float a, float b, PhysicMaterialCombine ma, PhysicMaterialCombine mb)
        {
            int Rank(PhysicMaterialCombine m) => m == PhysicMaterialCombine.Minimum ? 1 : m == PhysicMaterialCombine.Multiply ? 2 : m == PhysicMaterialCombine.Maximum ? 3 : 0;
            var mode = Rank(ma) >= Rank(mb) ? ma : mb;
            switch (mode)
            {
                case PhysicMaterialCombine.Minimum: return Math.Min(a, b);
                case PhysicMaterialCombine.Multiply: return a * b;
                case PhysicMaterialCombine.Maximum: return Math.Max(a, b);
                default: return (a + b) * 0.5f;
            }
        }
    }
}

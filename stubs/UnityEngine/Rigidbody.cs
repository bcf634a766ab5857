// Stand-in for UnityEngine's Rigidbody (Unity is not here): a plain rigid body. Forces and torques
// accumulate and are applied at the next Physics.Simulate step, which integrates velocity (gravity,
// forces, Unity's drag v *= 1/(1+drag*dt), constraints, maxAngularVelocity) into the transform.
// position and rotation read and write the transform directly.
using System;

namespace UnityEngine
{
    public partial class Rigidbody : Component
    {
        internal Vector3 v, w;                    // linear and angular velocity (world)
        Vector3 linAcc, linDv, angAcc, angDv;     // per-second and instant changes waiting for the next step
        Vector3? movePosition;
        Quaternion? moveRotation;
        bool sleeping;
        float _mass = 1f;

        public Rigidbody() { Physics.Register(this); }

        public Vector3 velocity { get => v; set { v = value; sleeping = false; } }
        public Vector3 angularVelocity { get => w; set { w = value; sleeping = false; } }
        public float mass { get => _mass; set => _mass = Math.Max(value, 1e-7f); }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        /// <summary>
        /// Stays at the local origin unless a script sets it, whereas Unity works it out from the
        /// attached colliders until a script sets it.
        /// </summary>
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        /// <summary>
        /// A write moves the transform at once, unlike Unity, where the transform follows a
        /// Rigidbody.position write only after the next physics step.
        /// </summary>
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            Accumulate(ref linAcc, ref linDv, IsMassMode(mode) ? force / _mass : force, mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) =>
            Accumulate(ref angAcc, ref angDv, IsMassMode(mode) ? InverseInertia(torque) : torque, mode);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }
        public Vector3 GetPointVelocity(Vector3 worldPoint) => v + Vector3.Cross(w, worldPoint - worldCenterOfMass);

        static bool IsMassMode(ForceMode m) => m == ForceMode.Force || m == ForceMode.Impulse;
        void Accumulate(ref Vector3 perSecond, ref Vector3 instant, Vector3 value, ForceMode mode)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) perSecond += value; else instant += value;
            sleeping = false;
        }

        // Principal moments in local axes, from the first collider on the object (a sphere of radius 0.5 if none).
        internal Vector3 Inertia()
        {
            var c = GetComponent<Collider>();
            if (c == null || c.IsSphere)
            {
                float r = 0.5f;
                if (c != null) c.GetSphere(out _, out r);
                return Vector3.one * Math.Max(0.4f * _mass * r * r, 1e-6f);
            }
            c.GetBox(out _, out var e);
            var s = e * 2f;
            return new Vector3(Math.Max(s.y * s.y + s.z * s.z, 1e-4f), Math.Max(s.x * s.x + s.z * s.z, 1e-4f), Math.Max(s.x * s.x + s.y * s.y, 1e-4f)) * (_mass / 12f);
        }

        internal Vector3 InverseInertia(Vector3 torque)
        {
            var q = transform.rotation;
            var local = Quaternion.Inverse(q) * torque;
            var i = Inertia();
            return q * new Vector3(local.x / i.x, local.y / i.y, local.z / i.z);
        }

        internal bool Simulated => !isKinematic && !sleeping;

        // Velocity part of a step; Physics moves the body and resolves its contacts afterwards.
        internal void IntegrateVelocity(float dt)
        {
            if (movePosition.HasValue) { transform.position = movePosition.Value; movePosition = null; }
            if (moveRotation.HasValue) { transform.rotation = moveRotation.Value; moveRotation = null; }
            if (!Simulated) { linAcc = linDv = angAcc = angDv = Vector3.zero; return; }
            if (useGravity) linAcc += Physics.gravity;
            v += linAcc * dt + linDv;
            w += angAcc * dt + angDv;
            linAcc = linDv = angAcc = angDv = Vector3.zero;
            v *= 1f / (1f + drag * dt);
            w *= 1f / (1f + angularDrag * dt);
            v = ConstrainPosition(v);
            w = ConstrainRotation(w);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            float speed = w.magnitude;
            if (speed > 1e-7f) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * transform.rotation;
        }

        // Rotation freezes act on the body's local axes.
        internal Vector3 ConstrainRotation(Vector3 angular)
        {
            if ((constraints & RigidbodyConstraints.FreezeRotation) == 0) return angular;
            var q = transform.rotation;
            var lw = Quaternion.Inverse(q) * angular;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) lw.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) lw.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) lw.z = 0f;
            return q * lw;
        }

        internal Vector3 ConstrainPosition(Vector3 d)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) d.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) d.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) d.z = 0f;
            return d;
        }
    }
}

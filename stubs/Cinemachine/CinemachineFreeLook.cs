// Stand-in for Cinemachine's FreeLook camera and AxisState (the package is not here): the camera sits on
// an orbit around Follow: X axis = heading in degrees (world heading in WorldSpace binding, relative to
// the target's heading in the LockToTarget modes), Y axis 0..1 from the bottom orbit through the middle
// to the top one, looking at LookAt. Axes move by m_InputAxisValue * m_MaxSpeed per second and recenter
// after m_WaitTime without input. Three rigs (top, middle, bottom child objects) carry the Composer,
// OrbitalTransposer and BasicMultiChannelPerlin whose settings are blended by the Y axis.
using System;
using Cinemachine.Utility;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public partial struct AxisState
    {
        public float Value;
        public float m_MaxSpeed;
        /// <summary>
        /// The axis name is never read in this stub. Cinemachine's AxisState reads the named input
        /// axis into m_InputAxisValue on each update.
        /// </summary>
        public string m_InputAxisName;
        /// <summary>This frame's input (-1..1), set by the game; the axis does not read devices itself.</summary>
        public float m_InputAxisValue;
        public bool m_InvertInput;
        public float m_MinValue, m_MaxValue;
        public bool m_Wrap;
        internal float idleTime;

        [Serializable]
        public partial struct Recentering
        {
            public bool m_enabled;
            public float m_WaitTime, m_RecenteringTime;

            public Recentering(bool enabled, float waitTime, float recenteringTime)
            {
                m_enabled = enabled; m_WaitTime = waitTime; m_RecenteringTime = recenteringTime;
            }

            /// <summary>Moves value toward target after the wait; angles take the short way round.</summary>
            internal float Step(float value, float target, float idleTime, float dt, bool angle)
            {
                if (!m_enabled || idleTime < m_WaitTime) return value;
                float delta = angle ? Mathf.DeltaAngle(value, target) : target - value;
                return value + delta * CinemachineVirtualCameraBase.DampFactor(m_RecenteringTime, dt);
            }
        }

        public AxisState(float minValue, float maxValue, bool wrap, float maxSpeed, bool invert)
        {
            Value = 0f; m_MaxSpeed = maxSpeed; m_InputAxisName = "";
            m_InputAxisValue = 0f; m_InvertInput = invert; m_MinValue = minValue; m_MaxValue = maxValue; m_Wrap = wrap;
            idleTime = 0f;
        }

        /// <summary>Applies this frame's input, then keeps Value in range (wrapped or clamped).</summary>
        internal void Update(float dt)
        {
            float input = m_InvertInput ? -m_InputAxisValue : m_InputAxisValue;
            // Value moves at full speed at once in this stub. Cinemachine's AxisState eases its
            // speed up and down over its acceleration and deceleration times.
            if (input != 0f) { Value += input * m_MaxSpeed * dt; idleTime = 0f; }
            else idleTime += dt;
            Validate();
        }

        internal void Validate()
        {
            float range = m_MaxValue - m_MinValue;
            if (m_Wrap && range > 0f)
            {
                if (Value > m_MaxValue || Value < m_MinValue) Value = m_MinValue + Mathf.Repeat(Value - m_MinValue, range);
            }
            else Value = Mathf.Clamp(Value, m_MinValue, m_MaxValue);
        }
    }

    public partial class CinemachineFreeLook : CinemachineVirtualCameraBase
    {
        [Serializable]
        public partial struct Orbit
        {
            public float m_Height, m_Radius;
            public Orbit(float h, float r) { m_Height = h; m_Radius = r; }
        }

        public LensSettings m_Lens = LensSettings.Default;
        public AxisState m_XAxis = new AxisState(-180f, 180f, true, 300f, false);
        public AxisState m_YAxis = new AxisState(0f, 1f, false, 2f, false) { Value = 0.5f };
        public AxisState.Recentering m_YAxisRecentering = new AxisState.Recentering(false, 1f, 2f);
        public AxisState.Recentering m_RecenterToTargetHeading = new AxisState.Recentering(false, 1f, 2f);
        /// <summary>
        /// This stub defaults to WorldSpace. Cinemachine's FreeLook defaults to
        /// SimpleFollowWithWorldUp.
        /// </summary>
        public CinemachineTransposer.BindingMode m_BindingMode = CinemachineTransposer.BindingMode.WorldSpace;
        /// <summary>0 top, 1 middle, 2 bottom.</summary>
        public Orbit[] m_Orbits = { new Orbit(4.5f, 1.75f), new Orbit(2.5f, 3f), new Orbit(0.4f, 1.3f) };

        static readonly string[] RigNames = { "TopRig", "MiddleRig", "BottomRig" };
        CinemachineVirtualCamera[] rigs;
        float lastX, simpleHeading;

        /// <summary>Rig 0 top, 1 middle, 2 bottom: each a CinemachineVirtualCamera with its own components.</summary>
        public CinemachineVirtualCamera GetRig(int i)
        {
            EnsureRigs();
            return i >= 0 && i < 3 ? rigs[i] : null;
        }

        void EnsureRigs()
        {
            if (rigs != null) return;
            rigs = new CinemachineVirtualCamera[3];
            for (int i = 0; i < 3; i++)
            {
                var go = new GameObject(RigNames[i]);
                go.transform.SetParent(transform, false);
                var rig = go.AddComponent<CinemachineVirtualCamera>();
                rig.isRig = true;
                rig.AddCinemachineComponent<CinemachineOrbitalTransposer>().m_BindingMode = m_BindingMode;
                rig.AddCinemachineComponent<CinemachineComposer>();
                rig.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
                rigs[i] = rig;
            }
        }

        /// <summary>Weights of the top, middle and bottom rigs for a Y axis value.</summary>
        static Vector3 RigWeights(float y)
        {
            y = Mathf.Clamp01(y);
            return y >= 0.5f ? new Vector3((y - 0.5f) * 2f, 1f - (y - 0.5f) * 2f, 0f) : new Vector3(0f, y * 2f, 1f - y * 2f);
        }

        Orbit OrbitAt(float y)
        {
            // Height and radius are blended linearly between neighbouring orbits in this stub.
            // Cinemachine's FreeLook bends the path through the three orbits with a spline whose
            // bend m_SplineCurvature sets.
            Vector3 w = RigWeights(y);
            return new Orbit(
                w.x * m_Orbits[0].m_Height + w.y * m_Orbits[1].m_Height + w.z * m_Orbits[2].m_Height,
                w.x * m_Orbits[0].m_Radius + w.y * m_Orbits[1].m_Radius + w.z * m_Orbits[2].m_Radius);
        }

        bool LocksToTarget => m_BindingMode == CinemachineTransposer.BindingMode.LockToTargetWithWorldUp
            || m_BindingMode == CinemachineTransposer.BindingMode.LockToTargetNoRoll
            || m_BindingMode == CinemachineTransposer.BindingMode.LockToTarget;

        float Heading(Transform follow)
        {
            if (LocksToTarget) return Yaw(follow.forward) + m_XAxis.Value;
            if (m_BindingMode == CinemachineTransposer.BindingMode.SimpleFollowWithWorldUp)
            {
                // The camera keeps its place around the target; only axis movement turns it.
                float h = simpleHeading + Mathf.DeltaAngle(lastX, m_XAxis.Value);
                lastX = m_XAxis.Value;
                return h;
            }
            // LockToTargetOnAssign also lands here, so in this stub it acts like WorldSpace. In
            // Cinemachine it orbits relative to the target's orientation at the moment the target
            // is assigned.
            return m_XAxis.Value;
        }

        internal override void UpdateState(float dt)
        {
            EnsureRigs();
            m_XAxis.Update(dt);
            m_YAxis.Update(dt);
            var follow = Follow;
            if (follow != null)
            {
                float targetHeading = LocksToTarget ? 0f : Yaw(follow.forward);
                m_XAxis.Value = m_RecenterToTargetHeading.Step(m_XAxis.Value, targetHeading, m_XAxis.idleTime, dt, true);
                m_YAxis.Value = m_YAxisRecentering.Step(m_YAxis.Value, 0.5f, m_YAxis.idleTime, dt, false);
                m_XAxis.Validate();
                m_YAxis.Validate();
            }

            Vector3 w = RigWeights(m_YAxis.Value);
            var top = rigs[0]; var mid = rigs[1]; var bot = rigs[2];
            var bt = top.GetCinemachineComponent<CinemachineTransposer>();
            var bm = mid.GetCinemachineComponent<CinemachineTransposer>();
            var bb = bot.GetCinemachineComponent<CinemachineTransposer>();
            var ct = top.GetCinemachineComponent<CinemachineComposer>();
            var cm = mid.GetCinemachineComponent<CinemachineComposer>();
            var cb = bot.GetCinemachineComponent<CinemachineComposer>();
            var nt = top.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            var nm = mid.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            var nb = bot.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();

            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;
            if (follow != null)
            {
                Vector3 damping = Blend(w, bt == null ? Vector3.zero : new Vector3(bt.m_XDamping, bt.m_YDamping, bt.m_ZDamping),
                    bm == null ? Vector3.zero : new Vector3(bm.m_XDamping, bm.m_YDamping, bm.m_ZDamping),
                    bb == null ? Vector3.zero : new Vector3(bb.m_XDamping, bb.m_YDamping, bb.m_ZDamping));
                float heading = Heading(follow);
                Quaternion frame = Quaternion.Euler(0f, heading, 0f);
                trackedPoint = PreviousStateIsValid ? Damp(trackedPoint, follow.position, damping, frame, dt) : follow.position;
                Orbit o = OrbitAt(m_YAxis.Value);
                pos = trackedPoint + frame * new Vector3(0f, o.m_Height, -o.m_Radius);
                simpleHeading = heading;
            }
            var look = LookAt;
            if (look != null)
            {
                Vector3 offset = Blend(w, ct == null ? Vector3.zero : ct.m_TrackedObjectOffset,
                    cm == null ? Vector3.zero : cm.m_TrackedObjectOffset, cb == null ? Vector3.zero : cb.m_TrackedObjectOffset);
                Vector3 screen = Blend(w, ct == null ? new Vector3(0.5f, 0.5f, 0f) : new Vector3(ct.m_ScreenX, ct.m_ScreenY, 0f),
                    cm == null ? new Vector3(0.5f, 0.5f, 0f) : new Vector3(cm.m_ScreenX, cm.m_ScreenY, 0f),
                    cb == null ? new Vector3(0.5f, 0.5f, 0f) : new Vector3(cb.m_ScreenX, cb.m_ScreenY, 0f));
                // The aim turns straight onto the target in this stub. Cinemachine's Composer
                // damps its turn and only corrects aim once the target leaves its dead zone.
                rot = Aim(pos, look.position + offset, screen.x, screen.y, m_Lens.FieldOfView, rot);
            }
            else if (follow != null && (follow.position - pos).sqrMagnitude > 1e-8f)
                rot = Quaternion.LookRotation(follow.position - pos, Vector3.up);

            Vector3 gains = Blend(w, nt == null ? Vector3.zero : new Vector3(nt.m_AmplitudeGain, nt.m_FrequencyGain, 0f),
                nm == null ? Vector3.zero : new Vector3(nm.m_AmplitudeGain, nm.m_FrequencyGain, 0f),
                nb == null ? Vector3.zero : new Vector3(nb.m_AmplitudeGain, nb.m_FrequencyGain, 0f));
            noiseTime += dt;
            SetState(pos, rot, m_Lens, Noise(noiseTime, gains.x, gains.y));
        }

        static Vector3 Blend(Vector3 w, Vector3 top, Vector3 mid, Vector3 bot) => top * w.x + mid * w.y + bot * w.z;

        /// <summary>Moves the camera there now and sets the axes to the orbit pose nearest to it.</summary>
        public override void ForceCameraPosition(Vector3 pos, Quaternion rot)
        {
            base.ForceCameraPosition(pos, rot);
            var follow = Follow;
            if (follow == null) return;
            Vector3 center = PreviousStateIsValid ? trackedPoint : follow.position;
            Vector3 rel = pos - center;
            float heading = Mathf.Atan2(-rel.x, -rel.z) * Mathf.Rad2Deg;
            if (LocksToTarget) m_XAxis.Value = Mathf.DeltaAngle(Yaw(follow.forward), heading);
            else if (m_BindingMode == CinemachineTransposer.BindingMode.SimpleFollowWithWorldUp) simpleHeading = heading;
            else m_XAxis.Value = heading;
            m_XAxis.Validate();
            float dist = rel.ProjectOntoPlane(Vector3.up).magnitude;
            float best = m_YAxis.Value, bestErr = float.MaxValue;
            for (int i = 0; i <= 100; i++)
            {
                float y = i / 100f;
                Orbit o = OrbitAt(y);
                float err = (o.m_Radius - dist) * (o.m_Radius - dist) + (o.m_Height - rel.y) * (o.m_Height - rel.y);
                if (err < bestErr) { bestErr = err; best = y; }
            }
            m_YAxis.Value = best;
            m_YAxis.Validate();
            trackedPoint = center;
        }
    }
}

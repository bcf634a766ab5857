// Stand-in for Cinemachine's virtual cameras and their pipeline components (the package is not here):
// each enabled virtual camera computes its pose every frame (body: Transposer or TrackedDolly; aim:
// Composer; noise: BasicMultiChannelPerlin), writes it to its own transform, and keeps it in State.
// Components are plain objects: add them with AddCinemachineComponent<T>().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public partial interface ICinemachineCamera
    {
        string Name { get; }
        GameObject VirtualCameraGameObject { get; }
    }

    [Serializable]
    public partial struct LensSettings
    {
        public float FieldOfView, NearClipPlane, FarClipPlane, Dutch;

        public static LensSettings Default => new LensSettings { FieldOfView = 40f, NearClipPlane = 0.1f, FarClipPlane = 5000f };

        public static LensSettings Lerp(LensSettings a, LensSettings b, float t) => new LensSettings
        {
            FieldOfView = Mathf.Lerp(a.FieldOfView, b.FieldOfView, t),
            NearClipPlane = Mathf.Lerp(a.NearClipPlane, b.NearClipPlane, t),
            FarClipPlane = Mathf.Lerp(a.FarClipPlane, b.FarClipPlane, t),
            Dutch = Mathf.Lerp(a.Dutch, b.Dutch, t),
        };
    }

    /// <summary>A camera pose: Raw is the pose without roll and noise (also written to the vcam's transform), Final adds them.</summary>
    public partial struct CameraState
    {
        public LensSettings Lens;
        public Vector3 RawPosition;
        public Quaternion RawOrientation;
        public Quaternion OrientationCorrection;
        public Vector3 FinalPosition => RawPosition;
        public Quaternion FinalOrientation => RawOrientation * OrientationCorrection;

        public static CameraState Lerp(CameraState a, CameraState b, float t) => new CameraState
        {
            Lens = LensSettings.Lerp(a.Lens, b.Lens, t),
            RawPosition = Vector3.Lerp(a.RawPosition, b.RawPosition, t),
            RawOrientation = Quaternion.Slerp(a.FinalOrientation, b.FinalOrientation, t),
            OrientationCorrection = Quaternion.identity,
        };
    }

    public abstract partial class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public int m_Priority = 10;
        public Transform m_LookAt, m_Follow;

        public int Priority { get => m_Priority; set => m_Priority = value; }
        public virtual Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
        public virtual Transform Follow { get => m_Follow; set => m_Follow = value; }
        public string Name => name;
        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;
        public CameraState State => state;
        /// <summary>False after enabling or a cut: the next update ignores damping.</summary>
        public bool PreviousStateIsValid { get; set; }

        internal CameraState state = new CameraState { Lens = LensSettings.Default, RawOrientation = Quaternion.identity, OrientationCorrection = Quaternion.identity };
        internal Vector3 trackedPoint;
        internal bool isRig;
        internal int stamp, seenPriority;
        internal float noiseTime;

        internal static readonly List<CinemachineVirtualCameraBase> all = new List<CinemachineVirtualCameraBase>();
        internal static int stampCounter;

        static CinemachineVirtualCameraBase() { Engine.OnReset += () => { all.Clear(); stampCounter = 0; }; }

        protected CinemachineVirtualCameraBase() { all.Add(this); }

        protected virtual void OnEnable()
        {
            if (!all.Contains(this)) all.Add(this);
            stamp = ++stampCounter;
            seenPriority = m_Priority;
            PreviousStateIsValid = false;
        }

        protected virtual void OnDisable() { PreviousStateIsValid = false; }

        /// <summary>Computes this frame's pose from its targets and writes it to the transform.</summary>
        internal abstract void UpdateState(float deltaTime);

        /// <summary>The target jumped by positionDelta: the camera moves along without damping across the jump.</summary>
        public virtual void OnTargetObjectWarped(Transform target, Vector3 positionDelta)
        {
            if (target == null || (target != Follow && target != LookAt)) return;
            trackedPoint += positionDelta;
            state.RawPosition += positionDelta;
            transform.position += positionDelta;
        }

        /// <summary>Puts the camera at this pose now; the next update carries on from it.</summary>
        public virtual void ForceCameraPosition(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
            state.RawPosition = pos;
            state.RawOrientation = rot;
        }

        internal void SetState(Vector3 pos, Quaternion rot, LensSettings lens, Quaternion noise)
        {
            // Dutch (roll) and noise go into the correction, so the transform keeps the raw pose.
            var correction = lens.Dutch != 0f ? Quaternion.AngleAxis(lens.Dutch, Vector3.forward) * noise : noise;
            state = new CameraState { Lens = lens, RawPosition = pos, RawOrientation = rot, OrientationCorrection = correction };
            transform.position = pos;
            transform.rotation = rot;
            PreviousStateIsValid = true;
        }

        /// <summary>Moves from prev toward target; each axis (in frame's space) closes 99% of the gap in its damping time.</summary>
        internal static Vector3 Damp(Vector3 prev, Vector3 target, Vector3 damping, Quaternion frame, float dt)
        {
            Vector3 d = Quaternion.Inverse(frame) * (target - prev);
            d.x *= DampFactor(damping.x, dt);
            d.y *= DampFactor(damping.y, dt);
            d.z *= DampFactor(damping.z, dt);
            return prev + frame * d;
        }

        internal static float DampFactor(float damping, float dt) => damping <= 0f ? 1f : 1f - Mathf.Exp(-4.605f * dt / damping);

        internal static Quaternion Aim(Vector3 pos, Vector3 lookPoint, float screenX, float screenY, float fov, Quaternion fallback)
        {
            Vector3 dir = lookPoint - pos;
            if (dir.sqrMagnitude < 1e-8f) return fallback;
            // Screen Y above 0.5 puts the target lower on screen (the camera pitches up), X above 0.5 to the right.
            return Quaternion.LookRotation(dir, Vector3.up) * Quaternion.Euler((0.5f - screenY) * fov, (0.5f - screenX) * fov, 0f);
        }

        internal static Quaternion Noise(float t, float amplitude, float frequency)
        {
            if (amplitude == 0f) return Quaternion.identity;
            float w = t * frequency * 2f * Mathf.PI;
            return Quaternion.Euler(
                amplitude * (0.6f * Mathf.Sin(w * 1.13f) + 0.4f * Mathf.Sin(w * 2.71f + 1f)),
                amplitude * (0.6f * Mathf.Sin(w * 0.87f + 2f) + 0.4f * Mathf.Sin(w * 2.23f + 3f)),
                amplitude * 0.3f * Mathf.Sin(w * 1.57f + 4f));
        }

        internal static float Yaw(Vector3 dir) => Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
    }

    public partial class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = LensSettings.Default;
        internal readonly List<CinemachineComponentBase> components = new List<CinemachineComponentBase>();

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            foreach (var c in components) if (c is T t) return t;
            return null;
        }

        /// <summary>Adds the component in its stage (body, aim or noise), replacing the one there.</summary>
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            var c = new T { VirtualCamera = this };
            components.RemoveAll(x => x.Stage == c.Stage);
            components.Add(c);
            return c;
        }

        internal CinemachineComponentBase InStage(int stage)
        {
            foreach (var c in components) if (c.Stage == stage) return c;
            return null;
        }

        internal override void UpdateState(float dt)
        {
            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;
            var body = InStage(0);
            if (body is CinemachineTrackedDolly dolly && dolly.m_Path != null)
            {
                var path = dolly.m_Path;
                float u = dolly.m_PositionUnits == CinemachinePathBase.PositionUnits.Normalized
                    ? Mathf.Lerp(path.MinPos, path.MaxPos, dolly.m_PathPosition) : dolly.m_PathPosition;
                Vector3 tangent = path.EvaluateTangent(u);
                Quaternion frame = tangent.sqrMagnitude > 1e-8f ? Quaternion.LookRotation(tangent, Vector3.up) : Quaternion.identity;
                pos = path.EvaluatePosition(u) + frame * dolly.m_PathOffset;
            }
            else if (body is CinemachineTransposer tr && Follow != null)
            {
                trackedPoint = PreviousStateIsValid
                    ? Damp(trackedPoint, Follow.position, new Vector3(tr.m_XDamping, tr.m_YDamping, tr.m_ZDamping), Quaternion.identity, dt)
                    : Follow.position;
                pos = trackedPoint + tr.Offset(Follow);
            }
            if (InStage(1) is CinemachineComposer comp && LookAt != null)
                rot = Aim(pos, LookAt.position + comp.m_TrackedObjectOffset, comp.m_ScreenX, comp.m_ScreenY, m_Lens.FieldOfView, rot);
            var noise = Quaternion.identity;
            if (InStage(2) is CinemachineBasicMultiChannelPerlin perlin)
            {
                noiseTime += dt;
                noise = Noise(noiseTime, perlin.m_AmplitudeGain, perlin.m_FrequencyGain);
            }
            SetState(pos, rot, m_Lens, noise);
        }
    }

    public abstract partial class CinemachineComponentBase
    {
        public CinemachineVirtualCameraBase VirtualCamera { get; internal set; }
        /// <summary>0 body, 1 aim, 2 noise.</summary>
        internal abstract int Stage { get; }
    }

    /// <summary>Body: keeps the camera at an offset from the Follow target, damping the target's motion.</summary>
    [Serializable]
    public partial class CinemachineTransposer : CinemachineComponentBase
    {
        public enum BindingMode { LockToTargetOnAssign, LockToTargetWithWorldUp, LockToTargetNoRoll, LockToTarget, WorldSpace, SimpleFollowWithWorldUp }

        public BindingMode m_BindingMode = BindingMode.LockToTargetWithWorldUp;
        public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);
        public float m_XDamping = 1f, m_YDamping = 1f, m_ZDamping = 1f;

        internal override int Stage => 0;

        internal Vector3 Offset(Transform target)
        {
            switch (m_BindingMode)
            {
                case BindingMode.WorldSpace:
                case BindingMode.LockToTargetOnAssign:
                case BindingMode.SimpleFollowWithWorldUp:
                    return m_FollowOffset;
                case BindingMode.LockToTargetWithWorldUp:
                    return Quaternion.Euler(0f, CinemachineVirtualCameraBase.Yaw(target.forward), 0f) * m_FollowOffset;
                default:
                    return target.rotation * m_FollowOffset;
            }
        }
    }

    /// <summary>The body of a FreeLook rig; the FreeLook reads its damping.</summary>
    [Serializable]
    public partial class CinemachineOrbitalTransposer : CinemachineTransposer { }

    /// <summary>Aim: looks at the LookAt target (plus offset), placing it at (m_ScreenX, m_ScreenY) on screen.</summary>
    [Serializable]
    public partial class CinemachineComposer : CinemachineComponentBase
    {
        public Vector3 m_TrackedObjectOffset;
        public float m_ScreenX = 0.5f, m_ScreenY = 0.5f;
        internal override int Stage => 1;
    }

    /// <summary>Noise: a deterministic wobble of the orientation, in degrees times m_AmplitudeGain.</summary>
    [Serializable]
    public partial class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain = 1f;
        internal override int Stage => 2;
    }

    /// <summary>Body: places the camera on a path at m_PathPosition (path units, or 0..1 when Normalized).</summary>
    [Serializable]
    public partial class CinemachineTrackedDolly : CinemachineComponentBase
    {
        public CinemachinePathBase m_Path;
        public float m_PathPosition;
        public CinemachinePathBase.PositionUnits m_PositionUnits = CinemachinePathBase.PositionUnits.PathUnits;
        public Vector3 m_PathOffset;
        internal override int Stage => 0;
    }
}

// Stand-in for Cinemachine's brain (the package is not here). The frame loop calls
// CinemachineBrain.EngineUpdate(dt, unscaledDt) after LateUpdate: every enabled virtual camera updates
// its pose, then each enabled brain picks its live camera (highest Priority among enabled cameras on
// active objects; ties go to the one enabled or re-prioritised last), blends to a new one over
// m_DefaultBlend.m_Time (IsBlending meanwhile; Cut = no blend), and puts its Camera there (transform,
// fieldOfView, clip planes). A disabled brain leaves its Camera alone.
// Host/tests: brain.ActiveVirtualCamera?.Name, brain.IsBlending.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public partial struct CinemachineBlendDefinition
    {
        public enum Style { Cut, EaseInOut, EaseIn, EaseOut, HardIn, HardOut }

        public Style m_Style;
        public float m_Time;

        public CinemachineBlendDefinition(Style style, float time) { m_Style = style; m_Time = time; }

        internal float Weight(float t)
        {
            t = Mathf.Clamp01(t);
            switch (m_Style)
            {
                case Style.Cut: return 1f;
                case Style.EaseInOut: return t * t * (3f - 2f * t);
                case Style.EaseIn: return t * t;
                case Style.EaseOut: return 1f - (1f - t) * (1f - t);
                case Style.HardIn: return t * t * t;
                case Style.HardOut: return 1f - (1f - t) * (1f - t) * (1f - t);
                default: return t;
            }
        }
    }

    public partial class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);
        public bool m_IgnoreTimeScale;

        static readonly List<CinemachineBrain> brains = new List<CinemachineBrain>();

        CinemachineVirtualCameraBase live, blendFromCam;
        CameraState blendFrom, output;
        bool hasOutput, blending;
        float blendElapsed;
        CinemachineBlendDefinition blendDef;

        static CinemachineBrain() { Engine.OnReset += () => brains.Clear(); }

        public CinemachineBrain() { brains.Add(this); }

        void OnEnable() { if (!brains.Contains(this)) brains.Add(this); }

        public ICinemachineCamera ActiveVirtualCamera => live == null ? null : live;
        public bool IsBlending => blending;

        public static void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            brains.RemoveAll(b => b == null);
            var cams = CinemachineVirtualCameraBase.all;
            cams.RemoveAll(c => c == null);
            float camDt = deltaTime;
            foreach (var b in brains)
                if (b.isActiveAndEnabled) { camDt = b.m_IgnoreTimeScale ? unscaledDeltaTime : deltaTime; break; }
            foreach (var c in cams.ToArray())
            {
                if (c == null || c.isRig || !c.isActiveAndEnabled) continue;
                if (c.m_Priority != c.seenPriority) { c.seenPriority = c.m_Priority; c.stamp = ++CinemachineVirtualCameraBase.stampCounter; }
                c.UpdateState(camDt);
            }
            foreach (var b in brains.ToArray())
                if (b != null && b.isActiveAndEnabled) b.Step(b.m_IgnoreTimeScale ? unscaledDeltaTime : deltaTime);
        }

        static CinemachineVirtualCameraBase PickLive()
        {
            CinemachineVirtualCameraBase best = null;
            // Every brain chooses from the same list with no layer check, so all enabled brains
            // follow the same camera. Cinemachine's brain only considers virtual cameras on layers
            // included in its Camera's culling mask.
            foreach (var c in CinemachineVirtualCameraBase.all)
            {
                if (c == null || c.isRig || !c.isActiveAndEnabled) continue;
                if (best == null || c.m_Priority > best.m_Priority || (c.m_Priority == best.m_Priority && c.stamp > best.stamp)) best = c;
            }
            return best;
        }

        void Step(float dt)
        {
            var next = PickLive();
            if (next != live)
            {
                if (live != null && next != null && hasOutput && m_DefaultBlend.m_Style != CinemachineBlendDefinition.Style.Cut && m_DefaultBlend.m_Time > 0f)
                {
                    // A blend interrupted by another switch starts over from what the camera shows now.
                    blendFromCam = blending ? null : live;
                    // When a blend is cut short, this stub blends from a frozen snapshot of the
                    // last output. Cinemachine instead keeps the unfinished blend running as the
                    // source of the new one.
                    blendFrom = output;
                    blendDef = m_DefaultBlend;
                    blendElapsed = 0f;
                    blending = true;
                }
                else blending = false;
                live = next;
            }
            if (live == null) { blending = false; return; }
            CameraState target = live.State;
            if (blending)
            {
                blendElapsed += dt;
                if (blendElapsed >= blendDef.m_Time) blending = false;
                else
                {
                    var from = blendFromCam != null && blendFromCam.isActiveAndEnabled ? blendFromCam.State : blendFrom;
                    target = CameraState.Lerp(from, target, blendDef.Weight(blendElapsed / blendDef.m_Time));
                }
            }
            output = target;
            hasOutput = true;
            transform.position = target.FinalPosition;
            transform.rotation = target.FinalOrientation;
            var cam = GetComponent<Camera>();
            if (cam != null)
            {
                cam.fieldOfView = target.Lens.FieldOfView;
                cam.nearClipPlane = target.Lens.NearClipPlane;
                cam.farClipPlane = target.Lens.FarClipPlane;
            }
        }
    }
}

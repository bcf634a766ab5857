// Stand-in for UnityEngine's Transform and RectTransform (Unity is not here): local position/rotation/scale
// under a parent, world values composed through the hierarchy as Unity does, directions, point/direction
// conversions, children. RectTransform adds the UI rectangle (anchors, pivot, sizeDelta, anchoredPosition).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => localPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        /// <summary>
        /// Multiplies the local scales component by component and ignores rotation. Unity's
        /// lossyScale comes from the world matrix, so a rotated parent with uneven scale gives
        /// other values there.
        /// </summary>
        public Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent is null ? v : m_Parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = m_Parent is null ? p : m_Parent.InverseTransformPoint(p);
            return DivScale(Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition), m_LocalScale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        static Vector3 DivScale(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent is not null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException here, whereas Unity
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => m_Children[index];
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p is not null && p.m_Destroyed) p = null;
            if (ReferenceEquals(p, m_Parent)) return;
            for (var t = p; t is not null; t = t.m_Parent) if (ReferenceEquals(t, this)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            var oldScene = root.gameObject.m_Scene;
            m_Parent?.m_Children.RemoveAll(t => ReferenceEquals(t, this));
            m_Parent = p;
            p?.m_Children.Add(this);
            if (p is null) gameObject.m_Scene = oldScene;
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p is null ? scale : DivScale(scale, p.lossyScale);
            }
            bool now = gameObject.activeInHierarchy;
            if (was != now) Engine.ActivationChanged(gameObject, now);
        }

        /// <summary>Takes the place of another Transform of the same GameObject (used when it becomes a RectTransform).</summary>
        internal void TakeOver(Transform old)
        {
            m_LocalPosition = old.m_LocalPosition; m_LocalRotation = old.m_LocalRotation; m_LocalScale = old.m_LocalScale;
            m_Parent = old.m_Parent;
            if (m_Parent is not null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            m_Children.AddRange(old.m_Children);
            foreach (var c in m_Children) c.m_Parent = this;
        }
    }

    public sealed partial class RectTransform : Transform
    {
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>The anchors sit at the middle of the parent's rectangle (Unity's default anchors).</summary>
        Vector2 AnchorReference => m_Parent is RectTransform p ? p.rect.center : Vector2.zero;
        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference; return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y); }
            set { var r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z); }
        }
        public Rect rect
        {
            get { var s = sizeDelta; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); }
        }
        /// <summary>The rectangle is computed on read, so there is nothing to bring up to date.</summary>
        public void ForceUpdateRectTransforms() { }
    }
}

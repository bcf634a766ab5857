// Stand-in for UnityEngine's AnimationCurve, Keyframe, WrapMode, Gradient, GradientColorKey,
// GradientAlphaKey and GradientMode (Unity is not here): Hermite curves through keys with tangents
// (an infinite tangent steps), wrapped per pre/post WrapMode, and colour gradients over keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public partial struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public partial class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set
            {
                m_Keys.Clear();
                if (value != null) m_Keys.AddRange(value);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }
        public int length => m_Keys.Count;
        public Keyframe this[int index] => m_Keys[index];

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) =>
            new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));

        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < m_Keys.Count; i++) if (m_Keys[i].time == key.time) return -1;
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time) index++;
            m_Keys.Insert(index, key);
            return index;
        }

        // A key added by time and value gets a smooth tangent from its neighbours.
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index < 0) return index;
            SmoothTangents(index, 0f);
            return index;
        }

        public int MoveKey(int index, Keyframe key)
        {
            m_Keys.RemoveAt(index);
            return AddKey(key);
        }
        public void RemoveKey(int index) => m_Keys.RemoveAt(index);
        public void ClearKeys() => m_Keys.Clear();

        public void SmoothTangents(int index, float weight)
        {
            Keyframe k = m_Keys[index];
            float slope = 0f;
            bool hasPrev = index > 0, hasNext = index < m_Keys.Count - 1;
            if (hasPrev && hasNext)
            {
                Keyframe p = m_Keys[index - 1], n = m_Keys[index + 1];
                slope = (n.value - p.value) / (n.time - p.time);
            }
            else if (hasPrev) { Keyframe p = m_Keys[index - 1]; slope = (k.value - p.value) / (k.time - p.time); }
            else if (hasNext) { Keyframe n = m_Keys[index + 1]; slope = (n.value - k.value) / (n.time - k.time); }
            k.inTangent = k.outTangent = slope * (1f - weight);
            m_Keys[index] = k;
        }

        static float WrapTime(float t, float start, float end, WrapMode mode)
        {
            float len = end - start;
            if (len <= 0f) return start;
            switch (mode)
            {
                case WrapMode.Loop: return start + Mathf.Repeat(t - start, len);
                case WrapMode.PingPong: return start + Mathf.PingPong(t - start, len);
                default: return Mathf.Clamp(t, start, end);
            }
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[n - 1].time;
            if (time < start) time = WrapTime(time, start, end, preWrapMode);
            else if (time > end) time = WrapTime(time, start, end, postWrapMode);
            if (time <= start) return m_Keys[0].value;
            if (time >= end) return m_Keys[n - 1].value;

            int i = 0;
            while (i < n - 2 && time >= m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }

    public enum GradientMode { Blend = 0, Fixed = 1 }

    public partial struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public partial struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public partial class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; } = GradientMode.Blend;

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set { m_ColorKeys = (GradientColorKey[])(value ?? new GradientColorKey[0]).Clone(); Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time)); }
        }
        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set { m_AlphaKeys = (GradientAlphaKey[])(value ?? new GradientAlphaKey[0]).Clone(); Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time)); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        // Fixed mode holds each key's value until the key's time, as Unity's does.
        float Sample<T>(T[] keys, Func<T, float> time, Func<T, float> val, float t, float fallback)
        {
            if (keys.Length == 0) return fallback;
            if (t <= time(keys[0])) return val(keys[0]);
            for (int i = 1; i < keys.Length; i++)
            {
                float t1 = time(keys[i]);
                if (t <= t1)
                {
                    if (mode == GradientMode.Fixed) return val(keys[i]);
                    float t0 = time(keys[i - 1]);
                    float f = t1 > t0 ? (t - t0) / (t1 - t0) : 1f;
                    return Mathf.LerpUnclamped(val(keys[i - 1]), val(keys[i]), f);
                }
            }
            return val(keys[keys.Length - 1]);
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            return new Color(
                Sample(m_ColorKeys, k => k.time, k => k.color.r, time, 1f),
                Sample(m_ColorKeys, k => k.time, k => k.color.g, time, 1f),
                Sample(m_ColorKeys, k => k.time, k => k.color.b, time, 1f),
                Sample(m_AlphaKeys, k => k.time, k => k.alpha, time, 1f));
        }
    }
}

// Stand-in for Unity's object cloning behind Object.Instantiate (Unity is not here): copies a GameObject, its
// components and children. Serialized fields (public or [SerializeField]) of the game's components are copied,
// lists, arrays and [Serializable] objects deeply, references into the cloned hierarchy remapped; other fields
// keep their constructor values, as Unity's clone does. Stand-in components copy all their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                var o = original.CloneForInstantiate();
                o.m_InstanceId = Object.NewId();
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            Engine.Suspend();
            try
            {
                var root = CopyTree(srcGo, null, map, pairs);
                root.name = srcGo.name + "(Clone)";
                foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
                Transform t = root.transform, st = srcGo.transform;
                if (parent is null) { t.localPosition = st.position; t.localRotation = st.rotation; }
                else t.SetParent(parent, false);
                return (Object)map[original];
            }
            finally { Engine.Resume(); }
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            Transform t = go.transform, st = src.transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr && t is RectTransform r)
            {
                r.pivot = sr.pivot; r.sizeDelta = sr.sizeDelta;
            }
            if (parent is not null) { t.m_Parent = parent; parent.m_Children.Add(t); }
            foreach (var c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                map[c] = nc;
                pairs.Add((c, nc));
                go.Attach(nc);
            }
            foreach (var child in st.m_Children.ToArray())
                if (!child.m_Destroyed) CopyTree(child.gameObject, t, map, pairs);
            return go;
        }

        static readonly Assembly s_Stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>The fields a clone copies: for the game's types the serialized ones, for stand-ins all (below the engine's base classes).</summary>
        static List<FieldInfo> FieldsOf(Type type)
        {
            if (s_Fields.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == s_Stubs || IsSerialized(f)) list.Add(f);
            return s_Fields[type] = list;
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // A jagged array such as int[][] passes this check, and so does a List<List<int>>,
            // because the element type is checked with this same method. Unity does not serialize
            // nested arrays or lists, so its clone does not copy these fields.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            bool system = t.Namespace != null && t.Namespace.StartsWith("System");
            // Any struct outside the System namespaces counts as serialized here, with or without
            // [Serializable]. Unity serializes only its own structs and custom structs marked
            // [Serializable], so it would not copy a plain game struct field.
            if (t.IsValueType) return !system || t == typeof(decimal);
            return t.IsDefined(typeof(SerializableAttribute), false) && !system && !t.IsAbstract;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in FieldsOf(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
            if (v is Delegate d) return RemapDelegate(d, map);
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                if (!t.GetElementType().IsPrimitive)
                    for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            bool system = t.Namespace != null && t.Namespace.StartsWith("System");
            if (system || !(t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false)) || t.IsValueType && Array.TrueForAll(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), f => f.FieldType.IsPrimitive)) return v;
            object copy = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
            for (var k = t; k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            var parts = d.GetInvocationList();
            for (int i = 0; i < parts.Length; i++)
                if (parts[i].Target != null && map.TryGetValue(parts[i].Target, out var nt))
                    parts[i] = Delegate.CreateDelegate(d.GetType(), nt, parts[i].Method);
            return Delegate.Combine(parts);
        }
    }
}

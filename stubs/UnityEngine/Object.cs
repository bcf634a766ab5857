// Stand-in for UnityEngine.Object (Unity is not here): names, Destroy at frame end,
// Instantiate (clones a GameObject hierarchy with its components), FindObjectOfType(s),
// and Unity's `==` where a destroyed object equals null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextId;
        internal int m_InstanceId = NewId();
        internal static int NewId() => ++s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => m_InstanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => m_InstanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;

        static bool IsNull(Object o) => o is null || o.m_Destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0f);

        /// <summary>Copy of a non-GameObject object for Instantiate (Material, Mesh... may override for deep state).</summary>
        protected internal virtual Object CloneForInstantiate() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (var o in Engine.FindAll(typeof(T), includeInactive)) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (var o in Engine.FindAll(typeof(T), includeInactive)) list.Add((T)o);
            return list.ToArray();
        }
    }

    /// <summary>A layer mask (bit n = layer n).</summary>
    public partial struct LayerMask
    {
        int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}

// Stand-in for UnityEngine.Events (Unity is not here): UnityAction delegates and UnityEvent with
// listeners (the host wires what the inspector would wire through AddListener).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
        /// <summary>
        /// Only the last matching listener is removed in this stub, while Unity's RemoveListener
        /// removes every registration of the same target and method.
        /// </summary>
        protected void Remove(Delegate d) { int i = m_Calls.LastIndexOf(d); if (i >= 0) m_Calls.RemoveAt(i); }
        protected void Call(Action<Delegate> invoke)
        {
            foreach (var d in m_Calls.ToArray()) invoke(d);
        }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Call(d => ((UnityAction)d)());
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) => Call(d => ((UnityAction<T0>)d)(arg0));
    }
}

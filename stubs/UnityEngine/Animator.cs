// Stand-in for UnityEngine's Animator (Unity is not here): no clips run; parameters are kept and readable, and
// every SetTrigger is recorded. Hosts/tests read triggerHistory (all triggers set, in order), IsTriggerSet(name)
// (set and not reset), GetBool/GetFloat/GetInteger and playedState (the last Play).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        // Lists rather than dictionaries so that a cloned animator gets its own copy.
        readonly List<string> names = new List<string>();
        readonly List<float> values = new List<float>();
        readonly List<string> triggers = new List<string>();
        public readonly List<string> triggerHistory = new List<string>();
        public float speed = 1f;
        public string playedState { get; private set; }

        float Get(string name) { int i = names.IndexOf(name); return i < 0 ? 0f : values[i]; }
        void Set(string name, float value) { int i = names.IndexOf(name); if (i < 0) { names.Add(name); values.Add(value); } else values[i] = value; }

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); triggerHistory.Add(name); }
        public void ResetTrigger(string name) => triggers.Remove(name);
        public bool IsTriggerSet(string name) => triggers.Contains(name);
        public void SetBool(string name, bool value) => Set(name, value ? 1f : 0f);
        public bool GetBool(string name) => Get(name) != 0f;
        public void SetFloat(string name, float value) => Set(name, value);
        public float GetFloat(string name) => Get(name);
        public void SetInteger(string name, int value) => Set(name, value);
        public int GetInteger(string name) => (int)Get(name);
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => playedState = stateName;
    }
}

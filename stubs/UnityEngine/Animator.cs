// Stand-in for UnityEngine's Animator (Unity is not here): no clips run; every SetTrigger is recorded.
// Hosts/tests read triggerHistory (all triggers set, in order).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        // Lists rather than dictionaries so that a cloned animator gets its own copy.
        readonly List<string> triggers = new List<string>();
        public readonly List<string> triggerHistory = new List<string>();

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); triggerHistory.Add(name); }
    }
}

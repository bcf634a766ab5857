// Stand-in for Rewired (the input package; it is not here): player 0's actions by name, set by the host.
// Host API (static, call between frames):
//   ReInput.HostPress(action, value = 1)  held from the next frame on, "down" during that frame only
//   ReInput.HostRelease(action)           released; "up" during the next frame only
//   ReInput.HostTap(action, value = 1)    down and held during the next frame only, up the frame after
//   ReInput.HostSetAxis(action, value)    an analog value; crossing 0 counts as press/release (a negative
//                                         value presses the action's negative button)
//   ReInput.HostSetController(type)       the last active controller (null until set)
// A held button reads as axis 1 (or the value given). Engine.Reset clears everything.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2 }

    public partial class Controller
    {
        public readonly ControllerType type;
        public readonly int id;
        internal Controller(ControllerType type, int id) { this.type = type; this.id = id; }
    }

    public static partial class ReInput
    {
        internal sealed class Action
        {
            public float value;
            public int posDown = -1, posUp = -1, negDown = -1;
            public int releaseAfter = -1; // a tap: held only up to this frame
        }

        internal static readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();
        static readonly Dictionary<ControllerType, Controller> controllerByType = new Dictionary<ControllerType, Controller>();
        internal static Controller lastActive;
        static readonly Player player0 = new Player();

        static ReInput() { Engine.OnReset += HostReset; }

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        public static void HostReset()
        {
            actions.Clear();
            lastActive = null;
        }

        // Input set now is seen during the next frame.
        static int NextFrame => Time.frameCount + 1;

        internal static Action Get(string action)
        {
            if (!actions.TryGetValue(action, out var a)) actions[action] = a = new Action();
            // An elapsed tap becomes a plain release.
            if (a.releaseAfter >= 0 && Time.frameCount > a.releaseAfter)
            {
                if (a.value > 0) a.posUp = a.releaseAfter + 1;
                a.value = 0f;
                a.releaseAfter = -1;
            }
            return a;
        }

        public static void HostSetAxis(string action, float value)
        {
            var a = Get(action);
            a.releaseAfter = -1;
            int f = NextFrame;
            if (a.value > 0 && value <= 0) a.posUp = f;
            if (value > 0 && a.value <= 0) a.posDown = f;
            if (value < 0 && a.value >= 0) a.negDown = f;
            a.value = value;
        }

        public static void HostPress(string action, float value = 1f) => HostSetAxis(action, value);
        public static void HostRelease(string action) => HostSetAxis(action, 0f);

        public static void HostTap(string action, float value = 1f)
        {
            var a = Get(action);
            a.value = 0f;
            HostSetAxis(action, value);
            a.releaseAfter = NextFrame;
        }

        public static void HostSetController(ControllerType type)
        {
            if (!controllerByType.TryGetValue(type, out var c)) controllerByType[type] = c = new Controller(type, 0);
            lastActive = c;
        }

        public sealed partial class PlayerHelper
        {
            internal PlayerHelper() { }
            public Player GetPlayer(int playerId) => playerId == 0 ? player0 : null;
        }

        public sealed partial class ControllerHelper
        {
            internal ControllerHelper() { }
            // Any action's button (positive or negative) went down this frame.
            public bool GetAnyButtonDown()
            {
                foreach (var key in new List<string>(actions.Keys))
                {
                    var a = Get(key);
                    int f = Time.frameCount;
                    if (a.posDown == f || a.negDown == f) return true;
                }
                return false;
            }
        }
    }

    public partial class Player
    {
        public ControllerHelper controllers { get; } = new ControllerHelper();
        internal Player() { }

        static ReInput.Action A(string action) => ReInput.Get(action);
        static int Frame => Time.frameCount;

        public float GetAxis(string actionName) => A(actionName).value;
        public bool GetButton(string actionName) => A(actionName).value > 0f;
        public bool GetButtonDown(string actionName) => A(actionName).posDown == Frame;
        public bool GetButtonUp(string actionName) => A(actionName).posUp == Frame;
        public bool GetNegativeButtonDown(string actionName) => A(actionName).negDown == Frame;

        public sealed partial class ControllerHelper
        {
            internal ControllerHelper() { }
            public Controller GetLastActiveController() => ReInput.lastActive;
        }
    }
}

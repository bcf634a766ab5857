// Stand-in for UnityEngine.Input, KeyCode and Cursor (Unity is not here): the device is the host.
// Host-facing setters (a "down" set between frames is seen during the next frame only):
//   static void PressKey(KeyCode key)                  down and held during the next frame, up the frame after
//   static Vector3 mousePosition { get; set; }         pixels from the bottom left of the screen
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_NextDown = new HashSet<KeyCode>(), s_NextUp = new HashSet<KeyCode>(), s_Taps = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static void PressKey(KeyCode key) { s_NextDown.Add(key); s_Taps.Add(key); }

        internal static void BeginFrame()
        {
            foreach (var k in s_NextUp) s_Held.Remove(k);
            foreach (var k in s_NextDown) { if (s_Held.Add(k)) s_Down.Add(k); }
            s_NextDown.Clear(); s_NextUp.Clear();
        }
        internal static void EndFrame()
        {
            s_Down.Clear();
            foreach (var k in s_Taps) s_NextUp.Add(k);
            s_Taps.Clear();
        }
        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_NextDown.Clear(); s_NextUp.Clear(); s_Taps.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetMouseButtonDown(int button) => s_Down.Contains(KeyCode.Mouse0 + button);
        public static bool anyKeyDown => s_Down.Count > 0;
    }

    public enum KeyCode
    {
        Return = 13, Space = 32,
        B = 98, F = 102,
        KeypadEnter = 271,
        Mouse0 = 323,
    }

    public enum CursorLockMode { None = 0, Locked = 1 }

    public static partial class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        internal static void Reset() { lockState = CursorLockMode.None; visible = true; }
    }
}

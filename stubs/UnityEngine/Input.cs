// Stand-in for UnityEngine.Input, KeyCode and Cursor (Unity is not here): the device is the host.
// Host-facing setters (a "down" or "up" set between frames is seen during the next frame only):
//   static void PressKey(KeyCode key)                  down and held during the next frame, up the frame after
//   static void SetKey(KeyCode key, bool held)         hold or release (down / up during the next frame)
//   static void PressMouseButton(int button)           as PressKey for KeyCode.Mouse0 + button
//   static void SetMouseButton(int button, bool held)  as SetKey for KeyCode.Mouse0 + button
//   static Vector3 mousePosition { get; set; }         pixels from the bottom left of the screen
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_NextDown = new HashSet<KeyCode>(), s_NextUp = new HashSet<KeyCode>(), s_Taps = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static void PressKey(KeyCode key) { s_NextDown.Add(key); s_Taps.Add(key); }
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) { s_NextDown.Add(key); s_Taps.Remove(key); }
            else if (s_Held.Contains(key) || s_NextDown.Remove(key)) s_NextUp.Add(key);
        }
        public static void PressMouseButton(int button) => PressKey(KeyCode.Mouse0 + button);
        public static void SetMouseButton(int button, bool held) => SetKey(KeyCode.Mouse0 + button, held);

        internal static void BeginFrame()
        {
            foreach (var k in s_NextUp) { if (s_Held.Remove(k)) s_Up.Add(k); }
            foreach (var k in s_NextDown) { if (s_Held.Add(k)) s_Down.Add(k); }
            s_NextDown.Clear(); s_NextUp.Clear();
        }
        internal static void EndFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (var k in s_Taps) s_NextUp.Add(k);
            s_Taps.Clear();
        }
        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_NextDown.Clear(); s_NextUp.Clear(); s_Taps.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetMouseButtonDown(int button) => s_Down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => s_Held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => s_Up.Contains(KeyCode.Mouse0 + button);
        public static bool anyKey => s_Held.Count > 0;
        public static bool anyKeyDown => s_Down.Count > 0;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static partial class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        internal static void Reset() { lockState = CursorLockMode.None; visible = true; }
    }
}

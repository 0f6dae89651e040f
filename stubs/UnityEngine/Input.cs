// Stand-in for UnityEngine.Input and KeyCode (Unity engine): keys, buttons and axes fed by the host's console
// (`key K`, `button Name`, `axis Name value`); a press is down for one frame and released the next.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> s_Queued = new HashSet<string>(), s_Down = new HashSet<string>(), s_Held = new HashSet<string>(), s_Up = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        internal static void Reset() { s_Queued.Clear(); s_Down.Clear(); s_Held.Clear(); s_Up.Clear(); s_Axes.Clear(); }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            foreach (string k in s_Queued) { s_Down.Add(k); s_Held.Add(k); }
            s_Queued.Clear();
        }
        internal static void EndFrame()
        {
            s_Up.Clear();
            foreach (string k in s_Held) s_Up.Add(k);
            s_Held.Clear();
        }

        static string KeyName(KeyCode key) { return "key:" + key; }
        static string ButtonName(string button) { return "button:" + button; }

        internal static void PressKey(string name)
        {
            KeyCode key;
            if (name.Length == 1 && char.IsLetter(name[0])) name = name.ToUpperInvariant();
            else if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
            if (Enum.TryParse(name, true, out key)) s_Queued.Add(KeyName(key));
            else Debug.LogWarning("Unknown key " + name);
        }
        internal static void PressButton(string name) { s_Queued.Add(ButtonName(name)); }
        internal static void SetAxis(string name, float value) { s_Axes[name] = value; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(KeyName(key)); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(KeyName(key)); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(KeyName(key)); }
        /// <summary>
        /// Names are parsed as KeyCode names such as LeftShift, and an unknown name gives false.
        /// Unity takes its own key names such as "left shift" and throws for an unknown one.
        /// </summary>
        public static bool GetKey(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKey(k); }
        public static bool GetKeyDown(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKeyDown(k); }
        public static bool GetKeyUp(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKeyUp(k); }
        public static bool GetButton(string buttonName) { return s_Held.Contains(ButtonName(buttonName)); }
        public static bool GetButtonDown(string buttonName) { return s_Down.Contains(ButtonName(buttonName)); }
        public static bool GetButtonUp(string buttonName) { return s_Up.Contains(ButtonName(buttonName)); }
        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws for an axis missing from its
        /// input settings. GetAxisRaw returns the same stored value, with no raw distinction.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return s_Held.Count > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }
        public static Vector3 mousePosition { get; internal set; } = new Vector3(640f, 360f, 0f);
        /// <summary>
        /// This is always empty here, while Unity returns the characters typed this frame.
        /// </summary>
        public static string inputString { get { return ""; } }
        public static void ResetInputAxes() { s_Axes.Clear(); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11
    }
}

// Stand-in for Unity's legacy Input Manager: what the host has set for the current frame (Engine.Press,
// Engine.Release, Engine.SetAxis, Engine.MoveMouse, Engine.Type).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly string[] deltaAxes = { "Mouse X", "Mouse Y", "Mouse ScrollWheel" };

        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta => new Vector2(0f, GetAxis("Mouse ScrollWheel"));
        public static string inputString { get; internal set; } = "";
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// The set value comes back at once, with no sensitivity or gravity smoothing. An axis
        /// never set gives 0, whereas Unity throws an ArgumentException for an axis missing from
        /// the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>Unity's key names: "up", "down", "left", "right", "space", "a"...</summary>
        static KeyCode KeyFromName(string name)
        {
            // Only these names and single characters are known. A single character maps through
            // its lower-case code, so "A" gives 97, KeyCode.A, and "1" gives 49, Alpha1. Any other
            // name gives KeyCode.None and so false, whereas Unity throws for an unknown key name.
            switch (name)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
            }
            return name.Length == 1 ? (KeyCode)char.ToLowerInvariant(name[0]) : KeyCode.None;
        }

        /// <summary>The key event of this frame, as IMGUI reports it: a key that went down, else one that went up.</summary>
        internal static (EventType type, KeyCode key) KeyEvent()
            => down.Count > 0 ? (EventType.KeyDown, down.Min()) : up.Count > 0 ? (EventType.KeyUp, up.Min()) : (EventType.Layout, KeyCode.None);

        internal static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }

        internal static void SetAxis(string name, float value) => axes[name] = value;

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            inputString = "";
            foreach (string axis in deltaAxes) axes.Remove(axis);
        }

        internal static void ResetInput()
        {
            held.Clear();
            EndFrame();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        CapsLock = 301, RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
        Mouse0 = 323, Mouse1, Mouse2
    }
}

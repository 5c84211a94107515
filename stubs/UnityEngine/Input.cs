// Stand-in for the Unity engine: Input (keys and mouse as fed through Engine.KeyDown/KeyUp/PressKey and the pointer).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode key) => InputState.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => InputState.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => InputState.up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => InputState.mousePosition;
    }

    // Key and pointer state; changes fed between frames become visible at the start of the next frame.
    internal static class InputState
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        // Changes waiting for a frame: (key, pressed, frames still to wait).
        static readonly List<(KeyCode key, bool pressed, int wait)> pending = new List<(KeyCode, bool, int)>();
        internal static Vector3 mousePosition;
        internal static EventSystems.PointerEventData pointer;
        internal static GameObject hovered;

        static InputState() => Engine.ResetHooks += Clear;

        static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); pending.Clear();
            mousePosition = Vector3.zero; pointer = null; hovered = null;
        }

        internal static void Queue(KeyCode key, bool pressed, int wait = 0) => pending.Add((key, pressed, wait));

        internal static void FrameBegin()
        {
            down.Clear();
            up.Clear();
            var later = new List<(KeyCode, bool, int)>();
            foreach (var (key, pressed, wait) in pending)
            {
                if (wait > 0) { later.Add((key, pressed, wait - 1)); continue; }
                if (pressed) { held.Add(key); down.Add(key); }
                else { held.Remove(key); up.Add(key); }
            }
            pending.Clear();
            pending.AddRange(later);
        }
    }
}

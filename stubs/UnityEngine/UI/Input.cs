// Stand-in for Unity's legacy Input and KeyCode (UnityEngine). The host or a test sets the state through the
// stand-in-only SetKey, SetMouseButton, SetAxis, mousePosition and mouseScrollDelta; a press or release shows
// in GetKeyDown/GetKeyUp (a mouse press in GetMouseButtonDown) for the frame it happens in: they clear after LateUpdate.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Tab = 9, Space = 32, Slash = 47, LeftBracket = 91, RightBracket = 93,
        A = 97, C = 99, D = 100, H = 104, L = 108, S = 115, V = 118, Delete = 127,
        UpArrow = 273, DownArrow = 274, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        LeftCommand = 310,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static Input()
        {
            EngineLoop.PostLateUpdate += () => { down.Clear(); up.Clear(); mouseDown.Clear(); mouseScrollDelta = Vector2.zero; };
            EngineLoop.Resetting += () =>
            {
                held.Clear(); down.Clear(); up.Clear(); mouseHeld.Clear(); mouseDown.Clear(); axes.Clear();
                mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero;
            };
        }

        public static Vector3 mousePosition { get; set; }
        // Holds for the frame it is set in, like a wheel turn.
        public static Vector2 mouseScrollDelta { get; set; }
        public static int touchCount => 0;

        public static bool anyKeyDown => down.Count > 0 || mouseDown.Count > 0;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        // By Unity's key name ("space", "a", "left shift"...).
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetMouseButton(int button) => mouseHeld.Contains(button);
        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        static KeyCode KeyFromName(string name)
        {
            if (System.Enum.TryParse(name.Replace(" ", ""), true, out KeyCode key)) return key;
            throw new System.ArgumentException("Input Key named: " + name + " is unknown");
        }

        // Stand-in only: press (true) or release (false) a key.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) { if (held.Add(key)) down.Add(key); }
            else if (held.Remove(key)) up.Add(key);
        }

        // Stand-in only: press or release mouse button 0 (left), 1 (right) or 2 (middle).
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed) { if (mouseHeld.Add(button)) mouseDown.Add(button); }
            else mouseHeld.Remove(button);
        }

        // Stand-in only: the value GetAxis gives for the axis (e.g. "Mouse ScrollWheel") until set again.
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
    }
}

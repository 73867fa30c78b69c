// Stand-in for the Unity engine: Input (keys, axes, buttons, mouse and touches set by the host or a test).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_Buttons = new HashSet<string>();
        static readonly HashSet<string> s_ButtonsDown = new HashSet<string>();
        static readonly HashSet<string> s_ButtonsUp = new HashSet<string>();
        static readonly bool[] s_Mouse = new bool[3];
        static readonly bool[] s_MouseDown = new bool[3];
        static readonly bool[] s_MouseUp = new bool[3];
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        public static bool GetButton(string buttonName) { return s_Buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return s_ButtonsDown.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return s_ButtonsUp.Contains(buttonName); }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUp[button]; }

        // Stand-in hooks: the host or a test plays the device. A press or release counts as
        // "Down"/"Up" until the end of the frame in which it is seen.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_Keys.Add(key)) s_KeysDown.Add(key);
            else if (!pressed && s_Keys.Remove(key)) s_KeysUp.Add(key);
        }

        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        public static void SetButton(string buttonName, bool pressed)
        {
            if (pressed && s_Buttons.Add(buttonName)) s_ButtonsDown.Add(buttonName);
            else if (!pressed && s_Buttons.Remove(buttonName)) s_ButtonsUp.Add(buttonName);
        }

        public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

        public static void SetMouse(Vector3 position, int button, bool down)
        {
            mousePosition = position;
            if (button < 0 || button >= 3) return;
            if (down && !s_Mouse[button]) s_MouseDown[button] = true;
            if (!down && s_Mouse[button]) s_MouseUp[button] = true;
            s_Mouse[button] = down;
        }

        // Called by EngineLoop at the end of each frame: the one-frame edges are over.
        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            s_ButtonsDown.Clear();
            s_ButtonsUp.Clear();
            for (int i = 0; i < 3; i++) { s_MouseDown[i] = false; s_MouseUp[i] = false; }
        }

        // Called by EngineLoop.Reset: nothing held, no touches, axes back to zero.
        internal static void Clear()
        {
            EndFrame();
            s_Keys.Clear();
            s_Axes.Clear();
            s_Buttons.Clear();
            for (int i = 0; i < 3; i++) s_Mouse[i] = false;
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        BackQuote = 96,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }
}

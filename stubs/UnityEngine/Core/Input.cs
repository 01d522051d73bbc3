// Stand-in for UnityEngine.Input: touches, mouse and keys as set by the host (SetTouch/SetMouse/SetKey). Down/Up flags and
// touch phases Began/Moved last one frame; Ended/Canceled touches are dropped at the end of the frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static Vector3 s_Mouse, s_MouseAtFrameStart;

        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static Vector3 mousePosition { get { return s_Mouse; } }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        /// <summary>"Mouse X"/"Mouse Y": this frame's mouse movement in pixels times 0.1 (Unity's default sensitivity), the first
        /// finger's while touching (phones simulate the mouse with touches); other axes 0.</summary>
        public static float GetAxis(string axisName)
        {
            Vector2 d = s_Touches.Count > 0 ? s_Touches[0].deltaPosition : new Vector2(s_Mouse.x - s_MouseAtFrameStart.x, s_Mouse.y - s_MouseAtFrameStart.y);
            if (axisName == "Mouse X") return d.x * 0.1f;
            if (axisName == "Mouse Y") return d.y * 0.1f;
            return 0f;
        }

        // ---- host ----
        /// <summary>Adds or updates a finger for the next frame; deltaPosition is computed from its previous position.</summary>
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            int i = s_Touches.FindIndex(t => t.fingerId == fingerId);
            var touch = new Touch { fingerId = fingerId, position = position, phase = phase, tapCount = 1 };
            if (i < 0) s_Touches.Add(touch);
            else { touch.deltaPosition = position - s_Touches[i].position; s_Touches[i] = touch; }
        }
        public static void SetMouse(Vector3 position, bool leftButtonDown)
        {
            s_Mouse = position;
            SetKey(KeyCode.Mouse0, leftButtonDown);
        }
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_Held.Add(key)) s_Down.Add(key);
            else if (!down && s_Held.Remove(key)) s_Up.Add(key);
        }

        internal static void EndFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            s_MouseAtFrameStart = s_Mouse;
            s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_Touches.Count; i++)
            {
                var t = s_Touches[i];
                t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero;
                s_Touches[i] = t;
            }
        }

        internal static void ResetState()
        {
            s_Touches.Clear(); s_Held.Clear(); s_Down.Clear(); s_Up.Clear();
            s_Mouse = s_MouseAtFrameStart = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}

// Stand-in for Unity's Input: mouse position and buttons, keys and the IME composition string,
// all set by the host. A press set between frames shows as "down" during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Minus = 45,
        Equals = 61,
        F = 102,
        KeypadMinus = 269,
        KeypadPlus = 270,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        RightControl = 305,
        LeftControl = 306
    }

    public static class Input
    {
        static readonly HashSet<int> s_held = new HashSet<int>();
        static readonly HashSet<int> s_heldLastFrame = new HashSet<int>();
        static readonly HashSet<int> s_pressed = new HashSet<int>();
        static readonly HashSet<int> s_released = new HashSet<int>();
        const int MouseBase = 10000;

        /// <summary>
        /// This is a writable field that the host sets. In Unity, mousePosition and
        /// compositionString are read-only properties.
        /// </summary>
        public static Vector3 mousePosition;
        public static string compositionString = string.Empty;
        public static Vector2 compositionCursorPos;

        public static bool GetMouseButton(int button)
        {
            return s_held.Contains(MouseBase + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_pressed.Contains(MouseBase + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_released.Contains(MouseBase + button);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_held.Contains((int)key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_pressed.Contains((int)key);
        }

        // Host side.
        public static void SetMouseButton(int button, bool down)
        {
            Set(MouseBase + button, down);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Set((int)key, down);
        }

        static void Set(int code, bool down)
        {
            if (down)
            {
                s_held.Add(code);
            }
            else
            {
                s_held.Remove(code);
            }
        }

        /// <summary>
        /// Unity updates the pressed and released states itself every frame. Here the host must
        /// call BeginFrame before the frame's reads and EndFrame after them. Without EndFrame, a
        /// held key keeps reporting GetKeyDown on every later frame.
        /// </summary>
        internal static void BeginFrame()
        {
            s_pressed.Clear();
            s_released.Clear();
            foreach (int code in s_held)
            {
                if (!s_heldLastFrame.Contains(code))
                {
                    s_pressed.Add(code);
                }
            }
            foreach (int code in s_heldLastFrame)
            {
                if (!s_held.Contains(code))
                {
                    s_released.Add(code);
                }
            }
        }

        internal static void EndFrame()
        {
            s_heldLastFrame.Clear();
            s_heldLastFrame.UnionWith(s_held);
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_heldLastFrame.Clear();
            s_pressed.Clear();
            s_released.Clear();
            mousePosition = Vector3.zero;
            compositionString = string.Empty;
        }
    }
}

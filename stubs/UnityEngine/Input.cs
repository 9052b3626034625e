// Stand-in for the engine's Input: keys, virtual buttons, axes, the mouse and the characters typed,
// as set by the host through EngineHost. Down/Up are edges: true only during the first frame after
// the state changed; inputString holds only the frame's characters.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        const int MouseButtons = 7;

        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_keysBefore = new HashSet<KeyCode>();
        static readonly HashSet<string> s_buttons = new HashSet<string>();
        static readonly HashSet<string> s_buttonsBefore = new HashSet<string>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static readonly bool[] s_mouse = new bool[MouseButtons];
        static readonly bool[] s_mouseBefore = new bool[MouseButtons];
        static Vector3 s_mousePosition;
        static string s_inputString = string.Empty;

        public static bool anyKey
        {
            get
            {
                if (s_keys.Count > 0 || s_buttons.Count > 0)
                {
                    return true;
                }
                foreach (bool down in s_mouse)
                {
                    if (down)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keys.Contains(key) && !s_keysBefore.Contains(key);
        }

        /// <summary>
        /// A button that was never set gives false here, while Unity throws an ArgumentException
        /// for a button that is not set up in the input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName)
        {
            return s_buttons.Contains(buttonName) && !s_buttonsBefore.Contains(buttonName);
        }

        /// <summary>
        /// An axis that was never set gives 0 here, while Unity throws an ArgumentException for an
        /// axis that is not set up in the input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            return s_axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < MouseButtons && s_mouse[button] && !s_mouseBefore[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < MouseButtons && !s_mouse[button] && s_mouseBefore[button];
        }

        // Pixels, origin at the bottom left of the screen.
        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        // The characters typed during this frame.
        public static string inputString
        {
            get { return s_inputString; }
        }

        internal static void SetInputString(string text)
        {
            s_inputString = text ?? string.Empty;
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                s_keys.Add(key);
            }
            else
            {
                s_keys.Remove(key);
            }
        }

        internal static void SetButton(string buttonName, bool down)
        {
            if (down)
            {
                s_buttons.Add(buttonName);
            }
            else
            {
                s_buttons.Remove(buttonName);
            }
        }

        internal static void SetAxis(string axisName, float value)
        {
            s_axes[axisName] = value;
        }

        internal static void SetMousePosition(float x, float y)
        {
            s_mousePosition = new Vector3(x, y, 0f);
        }

        internal static void SetMouseButton(int button, bool down)
        {
            if (button >= 0 && button < MouseButtons)
            {
                s_mouse[button] = down;
            }
        }

        // End of a frame: the current state becomes the state the next frame compares with.
        internal static void EndFrame()
        {
            s_keysBefore.Clear();
            s_keysBefore.UnionWith(s_keys);
            s_buttonsBefore.Clear();
            s_buttonsBefore.UnionWith(s_buttons);
            System.Array.Copy(s_mouse, s_mouseBefore, MouseButtons);
            s_inputString = string.Empty;
        }

        internal static void Reset()
        {
            s_keys.Clear();
            s_keysBefore.Clear();
            s_buttons.Clear();
            s_buttonsBefore.Clear();
            s_axes.Clear();
            System.Array.Clear(s_mouse, 0, MouseButtons);
            System.Array.Clear(s_mouseBefore, 0, MouseButtons);
            s_mousePosition = Vector3.zero;
            s_inputString = string.Empty;
        }
    }
}

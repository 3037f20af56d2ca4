// Stand-in for the Unity engine (not Unity's code): keyboard, mouse and joystick state set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> previous = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouse;

        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !previous.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !held.Contains(key) && previous.Contains(key);
        }

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode key in held)
                    if (!previous.Contains(key))
                        return true;
                return false;
            }
        }

        // Joystick axes: whatever names the host sets; an unknown name reads 0.
        public static float GetAxisRaw(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        // Host: the keys and buttons held from now on.
        public static void SetKeys(IEnumerable<KeyCode> keys)
        {
            held = new HashSet<KeyCode>(keys);
            held.Remove(KeyCode.None);
        }

        public static void SetMousePosition(Vector3 position)
        {
            mouse = position;
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        // End of a frame: what is held now is what was held in the previous frame.
        internal static void EndFrame()
        {
            previous = new HashSet<KeyCode>(held);
        }

        internal static void ResetState()
        {
            held = new HashSet<KeyCode>();
            previous = new HashSet<KeyCode>();
            axes.Clear();
            mouse = new Vector3(0f, 0f, 0f);
        }
    }
}

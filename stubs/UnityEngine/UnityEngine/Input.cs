// Stand-in for UnityEngine.Input: reads a key/mouse state the host sets through EngineLoop (PressKey, HoldKey, MoveMouse, TypeText).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly List<KeyCode> s_Presses = new List<KeyCode>();
        static readonly List<KeyCode> s_Releases = new List<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> s_Holds = new List<KeyValuePair<KeyCode, bool>>();
        static string s_Text = "";

        public static Vector3 mousePosition { get; internal set; }

        public static Vector2 mouseScrollDelta { get; internal set; }

        public static string inputString { get; private set; } = "";

        public static bool anyKey => s_Held.Count > 0;

        public static bool anyKeyDown => s_Down.Count > 0;

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        internal static void QueuePress(KeyCode key) => s_Presses.Add(key);

        internal static void QueueHold(KeyCode key, bool down) => s_Holds.Add(new KeyValuePair<KeyCode, bool>(key, down));

        internal static void QueueText(string text) => s_Text += text;

        // A pressed key is down for one frame and released on the next.
        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyCode k in s_Releases) Set(k, false);
            s_Releases.Clear();
            foreach (KeyValuePair<KeyCode, bool> h in s_Holds) Set(h.Key, h.Value);
            s_Holds.Clear();
            foreach (KeyCode k in s_Presses)
            {
                Set(k, true);
                s_Releases.Add(k);
            }
            s_Presses.Clear();
            inputString = s_Text;
            s_Text = "";
        }

        static void Set(KeyCode key, bool down)
        {
            if (down && s_Held.Add(key)) s_Down.Add(key);
            else if (!down && s_Held.Remove(key)) s_Up.Add(key);
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Presses.Clear();
            s_Releases.Clear();
            s_Holds.Clear();
            s_Text = "";
            inputString = "";
            mousePosition = default;
            mouseScrollDelta = default;
        }
    }
}

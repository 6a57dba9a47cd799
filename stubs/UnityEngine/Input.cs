// Stand-in for Unity's engine (not the real engine): the legacy Input manager, set by the host's part.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        A = 97,
        D = 100,
        O = 111,
        P = 112,
        S = 115,
        W = 119,
        Mouse0 = 323,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> changedIn = new Dictionary<KeyCode, int>();

        // host-only setters
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get; set; }

        // host-only: presses or releases a key; GetKeyDown/GetKeyUp see the change in the next frame
        // (or in the current one when called between frames and read before it).
        public static void SetKey(KeyCode key, bool down)
        {
            if (held.Contains(key) == down)
                return;
            if (down)
                held.Add(key);
            else
                held.Remove(key);
            changedIn[key] = Engine.inFrame ? Engine.frameCount + 1 : Engine.frameCount;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && ChangedNow(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && ChangedNow(key);

        static bool ChangedNow(KeyCode key)
        {
            int frame;
            return changedIn.TryGetValue(key, out frame) && frame == Engine.frameCount;
        }

        internal static void Clear()
        {
            held.Clear();
            changedIn.Clear();
            mousePosition = Vector3.zero;
            touchCount = 0;
        }
    }
}

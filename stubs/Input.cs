// Stand-in for the engine's Input: the host presses and releases keys; a press shows as
// GetKeyDown in the next frame, a release as GetKeyUp, and GetKey holds in between.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>The host's key press.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        /// <summary>The host's key release.</summary>
        public static void Release(KeyCode key) => released.Add(key);

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            up.UnionWith(released);
            held.UnionWith(pressed);
            held.ExceptWith(released);
            pressed.Clear();
            released.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            EndFrame();
            pressed.Clear();
            released.Clear();
        }
    }
}

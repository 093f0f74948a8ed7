// Stand-in for Unity's UnityEngine.Input and KeyCode (headless, for this game's scripts): keys are pressed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        D = 100,
        S = 115,
        W = 119
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        // Host: the key goes down during the next frame only.
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        // EngineLoop.Frame calls this first thing in every frame, before any Update:
        // keys pressed since the last frame are down in this one; older ones are released.
        internal static void NewFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        // For EngineLoop.Reset.
        internal static void Clear()
        {
            down.Clear();
            pressed.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(string name) { return down.Contains(ToKeyCode(name)); }

        // Unity's key names: "w", "a", "s", "d".
        private static KeyCode ToKeyCode(string name)
        {
            KeyCode key;
            if (name != null && Enum.TryParse(name, true, out key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}

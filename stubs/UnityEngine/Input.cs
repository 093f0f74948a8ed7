// Stand-in for Unity's UnityEngine.Input and KeyCode (headless, for this game's scripts): keys are pressed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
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

        // Unity's key names: "w", "escape", "space", "return".
        private static KeyCode ToKeyCode(string name)
        {
            KeyCode key;
            if (name != null && Enum.TryParse(name, true, out key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}

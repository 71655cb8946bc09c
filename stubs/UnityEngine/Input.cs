// Stand-in for UnityEngine.Input and KeyCode: the host sets the mouse and presses buttons and keys for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<int> mouseDown = new HashSet<int>();
        static readonly HashSet<KeyCode> keyDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        // Host: a press lasts for the next frame, then is released.
        public static void PressMouse(int button) { mouseDown.Add(button); }
        public static void PressKey(KeyCode key) { keyDown.Add(key); }

        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return keyDown.Contains(key); }
        internal static void EndFrame()
        {
            mouseDown.Clear(); keyDown.Clear();
        }
        internal static void Reset()
        {
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }
}

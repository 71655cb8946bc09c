// Stand-in for UnityEngine.Input and KeyCode: the host sets the mouse and presses buttons and keys for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseHeld = new HashSet<int>(), mouseUp = new HashSet<int>();
        static readonly HashSet<KeyCode> keyDown = new HashSet<KeyCode>(), keyHeld = new HashSet<KeyCode>(), keyUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return 0; } }

        // Host: a press lasts for the next frame (down and held), then is released.
        public static void PressMouse(int button) { mouseDown.Add(button); mouseHeld.Add(button); }
        public static void PressKey(KeyCode key) { keyDown.Add(key); keyHeld.Add(key); }

        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        public static bool GetMouseButton(int button) { return mouseHeld.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return keyDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return keyHeld.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keyUp.Contains(key); }
        public static float GetAxis(string axisName) { return 0; }
        internal static void EndFrame()
        {
            mouseUp.Clear(); keyUp.Clear();
            mouseUp.UnionWith(mouseHeld); keyUp.UnionWith(keyHeld);
            mouseDown.Clear(); mouseHeld.Clear(); keyDown.Clear(); keyHeld.Clear();
        }
        internal static void Reset()
        {
            EndFrame(); mouseUp.Clear(); keyUp.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2
    }
}

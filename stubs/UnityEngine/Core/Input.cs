// Stand-in for Unity's Input (engine API): nothing is pressed or touched unless the host presses a key (EngineLoop.PressKey) or drags (EngineLoop.Touches).
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2,
    }
    public sealed class Input
    {
        public static bool GetKey(KeyCode key) => EngineLoop.s_keysDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => EngineLoop.s_keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => EngineLoop.s_keysUp.Contains(key);
        /// <summary>
        /// Key names are ignored and these always give false, whereas Unity reads the named key and
        /// throws for an unknown name.
        /// </summary>
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(string name) => false;
        public static int touchCount => EngineLoop.Touches.Length;
        public static Touch[] touches => EngineLoop.Touches;
        public static Touch GetTouch(int index) => touches[index];
    }
}

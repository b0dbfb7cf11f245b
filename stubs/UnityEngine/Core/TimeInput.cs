// Stand-in for Unity's Time (driven by EngineHost.Step) and Input (touches, mouse, keys fed by the host), with Touch, TouchPhase and KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD, realtimeD, levelLoadTimeD;
        internal static float delta, unscaledDelta, scale = 1f;
        internal static int frames;

        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get { return delta; } }
        public static float smoothDeltaTime { get { return delta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float unscaledTime { get { return (float)unscaledTimeD; } }
        public static float realtimeSinceStartup { get { return (float)realtimeD; } }
        public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadTimeD); } }
        public static int frameCount { get { return frames; } }
        public static int renderedFrameCount { get { return frames; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return (float)timeD; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            timeD = unscaledTimeD = realtimeD = levelLoadTimeD = 0;
            delta = unscaledDelta = 0f;
            scale = 1f;
            frames = 0;
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance(float dt)
        {
            frames++;
            unscaledDelta = dt;
            delta = dt * scale;
            timeD += delta;
            unscaledTimeD += dt;
            realtimeD += dt;
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] currentTouches = new Touch[0];
        static Vector3 mousePos;
        static bool mouseHeld, mouseDown, mouseUp, rightDown;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent { get { return true; } }
        public static bool touchSupported { get { return true; } }
        public static Vector3 mousePosition { get { return mousePos; } }

        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }

        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 ? mouseDown : button == 1 && rightDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        public static bool anyKey { get { return keysDown.Count > 0 || mouseHeld; } }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || mouseDown; } }

        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }

        static KeyCode KeyFromName(string name)
        {
            if (string.IsNullOrEmpty(name)) return KeyCode.None;
            string n = name.Replace(" ", "").ToLowerInvariant();
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.KeypadEnter;
                case "leftshift": return KeyCode.LeftShift;
                case "rightshift": return KeyCode.RightShift;
                case "leftctrl": return KeyCode.LeftControl;
                case "rightctrl": return KeyCode.RightControl;
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            KeyCode k;
            return Enum.TryParse(n, true, out k) ? k : KeyCode.None;
        }

        // ---- fed by EngineHost ----
        internal static void SetMouse(Vector3 position, bool held)
        {
            mousePos = position;
            if (held != mouseHeld)
            {
                if (held) mouseDown = true; else mouseUp = true;
                mouseHeld = held;
            }
        }

        internal static void RightClick() { rightDown = true; }

        internal static void SetTouches(Touch[] t) { currentTouches = t == null ? new Touch[0] : (Touch[])t.Clone(); }

        internal static void PressKey(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame()
        {
            mouseDown = mouseUp = rightDown = false;
            currentTouches = new Touch[0];
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
        }

        internal static void Reset()
        {
            currentTouches = new Touch[0];
            mousePos = Vector3.zero;
            mouseHeld = mouseDown = mouseUp = rightDown = false;
            keysDown.Clear();
            keysUp.Clear();
            multiTouchEnabled = true;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40,
        RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55,
        Alpha8 = 56, Alpha9 = 57, Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62,
        Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94,
        Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107,
        L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118,
        W = 119, X = 120, Y = 121, Z = 122, Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261,
        Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267,
        KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278,
        End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290,
        F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304,
        RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, RightCommand = 309,
        RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
    }
}

// Stand-in for the Unity engine: touch, mouse and key input, fed by the host for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly List<KeyCode> keysNext = new List<KeyCode>();
        static readonly List<Touch> touchesNext = new List<Touch>();
        static KeyCode[] keysDown = new KeyCode[0];
        static bool mouseNext, mouseNow, mouseBefore;
        static Vector3 mouseNextPosition;

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];

        public static bool GetKeyDown(KeyCode key) { return System.Array.IndexOf(keysDown, key) >= 0; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseNow; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseNow && !mouseBefore; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseNow && mouseBefore; }

        /// <summary>Host: the key goes down in the next frame.</summary>
        public static void FeedKey(KeyCode key) { lock (keysNext) keysNext.Add(key); }
        /// <summary>Host: the touch is reported in the next frame.</summary>
        public static void FeedTouch(Touch touch) { lock (touchesNext) touchesNext.Add(touch); }
        /// <summary>Host: the left mouse button state and position from the next frame on.</summary>
        public static void FeedMouse(Vector3 position, bool pressed)
        {
            mouseNextPosition = position;
            mouseNext = pressed;
        }

        internal static void NextFrame()
        {
            lock (keysNext)
            {
                keysDown = keysNext.ToArray();
                keysNext.Clear();
            }
            lock (touchesNext)
            {
                touches = touchesNext.ToArray();
                touchesNext.Clear();
            }
            mouseBefore = mouseNow;
            mouseNow = mouseNext;
            mousePosition = mouseNextPosition;
        }
    }
}

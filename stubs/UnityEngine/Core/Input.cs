// Stand-in for the Unity engine: Input, whose state the host sets; a Down or Up holds for the next frame only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly bool[] s_held = new bool[3];
        static readonly int[] s_downFrame = new int[3];
        static readonly int[] s_upFrame = new int[3];
        static readonly Dictionary<KeyCode, int> s_keyDownFrame = new Dictionary<KeyCode, int>();
        static Touch[] s_touches = new Touch[0];

        static Input()
        {
            Clear();
        }

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return s_touches.Length; } }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        public static bool GetMouseButton(int button) { return s_held[button]; }
        public static bool GetMouseButtonDown(int button) { return s_downFrame[button] == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return s_upFrame[button] == Time.frameCount; }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keyDownFrame.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        /// <summary>Host-facing: the pointer position in screen pixels.</summary>
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        /// <summary>Host-facing: press or release a button; the change reads as Down/Up during the next frame.</summary>
        public static void SetMouseButton(int button, bool held)
        {
            if (s_held[button] == held)
                return;
            s_held[button] = held;
            if (held)
                s_downFrame[button] = Time.frameCount + 1;
            else
                s_upFrame[button] = Time.frameCount + 1;
        }

        /// <summary>Host-facing: GetKeyDown(key) is true during the next frame.</summary>
        public static void SetKeyDown(KeyCode key)
        {
            s_keyDownFrame[key] = Time.frameCount + 1;
        }

        /// <summary>Host-facing: the touches reported until the next call.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_touches = touches ?? new Touch[0];
        }

        internal static void Clear()
        {
            Array.Clear(s_held, 0, 3);
            Array.Fill(s_downFrame, -1);
            Array.Fill(s_upFrame, -1);
            s_keyDownFrame.Clear();
            s_touches = new Touch[0];
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}

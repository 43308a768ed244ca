// Stand-in for Unity's Input: touches, the mouse and keys hold what the host set for the current
// frame; the frame's "down" and "up" flags clear when it ends.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        Space, Minus, Alpha1, Alpha2, Equals, Escape,
        A, D, E, O, P, Q, R, T, LeftShift, LeftCommand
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
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount { get { return touchList.Count; } }

        public static Touch[] touches { get { return touchList.ToArray(); } }

        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        internal static void Clear()
        {
            touchList.Clear();
            held.Clear();
            down.Clear();
            mouseHeld = mouseDown = mouseUp = false;
        }

        /// <summary>The host's finger: one touch in the given phase, mirrored on the mouse as Unity does.</summary>
        internal static void SetTouch(Vector2 position, Vector2 delta, TouchPhase phase)
        {
            touchList.Clear();
            touchList.Add(new Touch { fingerId = 0, position = position, deltaPosition = delta, phase = phase });
            mousePosition = position;
            mouseDown = phase == TouchPhase.Began;
            mouseUp = phase == TouchPhase.Ended;
            mouseHeld = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }

        internal static void PressKey(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        /// <summary>A key still held from an earlier frame: down no more.</summary>
        internal static void HoldKey(KeyCode key) { held.Add(key); }

        internal static void EndFrame()
        {
            held.Clear();
            down.Clear();
            if (touchList.Count > 0 && (touchList[0].phase == TouchPhase.Ended || touchList[0].phase == TouchPhase.Canceled)) touchList.Clear();
            mouseDown = mouseUp = false;
        }

        /// <summary>The host's fingers: several touches at once (a pinch), the first mirrored on the mouse.</summary>
        internal static void SetTouches(params Touch[] fingers)
        {
            touchList.Clear();
            touchList.AddRange(fingers);
            if (fingers.Length == 0) return;
            TouchPhase phase = fingers[0].phase;
            mousePosition = fingers[0].position;
            mouseDown = phase == TouchPhase.Began;
            mouseUp = phase == TouchPhase.Ended;
            mouseHeld = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }
    }
}

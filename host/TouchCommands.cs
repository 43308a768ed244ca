// The host's finger drags and two-finger pinches: `drag X1 Y1 X2 Y2 [FRAMES]` and `pinch open|close`.
using System;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    static class TouchCommands
    {
        /// <summary>A finger down at X1 Y1 that moves in a straight line to X2 Y2 over FRAMES frames
        /// (10 unless given), lifts, and a frame with the finger lifted.</summary>
        public static void Drag(float[] n)
        {
            Vector2 from = new Vector2(n[0], n[1]), to = new Vector2(n[2], n[3]);
            int frames = n.Length > 4 ? Math.Max(1, (int)n[4]) : 10;
            Vector2 step = (to - from) / frames, at = from;
            Input.SetTouch(at, Vector2.zero, TouchPhase.Began);
            Player.Step();
            for (int i = 0; i < frames; i++)
            {
                at += step;
                Input.SetTouch(at, step, TouchPhase.Moved);
                Player.Step();
            }
            Input.SetTouch(at, Vector2.zero, TouchPhase.Ended);
            Player.Step();
            Player.Step();
        }

        static Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase)
        {
            return new Touch { fingerId = id, position = position, deltaPosition = delta, phase = phase };
        }

        /// <summary>Two fingers either side of the screen centre, 200 pixels apart, that spread
        /// (open) or close 10 pixels each a frame over five frames, then lift.</summary>
        public static void Pinch(string direction)
        {
            float sign;
            if (direction == "open") sign = 1f;
            else if (direction == "close") sign = -1f;
            else { Console.Out.WriteLine("unknown pinch: " + direction); return; }
            Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f), half = new Vector2(100f, 0f);
            Vector2 step = new Vector2(10f * sign, 0f);
            Input.SetTouches(Finger(0, centre - half, Vector2.zero, TouchPhase.Began), Finger(1, centre + half, Vector2.zero, TouchPhase.Began));
            Player.Step();
            for (int i = 0; i < 5; i++)
            {
                half += step;
                Input.SetTouches(Finger(0, centre - half, -step, TouchPhase.Moved), Finger(1, centre + half, step, TouchPhase.Moved));
                Player.Step();
            }
            Input.SetTouches(Finger(0, centre - half, Vector2.zero, TouchPhase.Ended), Finger(1, centre + half, Vector2.zero, TouchPhase.Ended));
            Player.Step();
            Player.Step();
        }
    }
}

// Stand-in for Unity's Random class: one seeded System.Random shared by the whole run, no engine behind it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object gate = new object();
        private static System.Random generator = new System.Random(0);

        // Restarts the sequence: the same seed gives the same numbers again.
        public static void InitState(int seed)
        {
            lock (gate)
            {
                generator = new System.Random(seed);
            }
        }

        // An int in [min, max): max is excluded. Equal bounds give min; with min > max
        // the result lies in (max, min].
        public static int Range(int min, int max)
        {
            lock (gate)
            {
                if (min < max)
                {
                    return generator.Next(min, max);
                }
                if (min == max)
                {
                    return min;
                }
                return (int)(max + 1L + generator.NextInt64(0L, (long)min - max));
            }
        }

        // A float in [min, max]: both ends included.
        public static float Range(float min, float max)
        {
            float t = NextUnit();
            return min + (max - min) * t;
        }

        // A point inside (or on) the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(NextUnit() * 2f - 1f, NextUnit() * 2f - 1f, NextUnit() * 2f - 1f);
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        // Uniform in [0, 1], both ends included.
        private static float NextUnit()
        {
            const int steps = 1 << 24;
            lock (gate)
            {
                return (float)(generator.Next(0, steps + 1) / (double)steps);
            }
        }
    }
}

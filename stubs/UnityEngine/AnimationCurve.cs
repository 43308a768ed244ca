// Stand-in for Unity's AnimationCurve and Keyframe: keys joined by cubic Hermite segments, no engine behind it.
using System;
using System.Linq;

namespace UnityEngine
{
    // One key of a curve: a value at a time, with the slopes coming in and going out.
    public struct Keyframe
    {
        private float timeValue;
        private float valueValue;
        private float inTangentValue;
        private float outTangentValue;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            timeValue = time;
            valueValue = value;
            inTangentValue = inTangent;
            outTangentValue = outTangent;
        }

        public float time
        {
            get { return timeValue; }
        }

        public float value
        {
            get { return valueValue; }
        }

        public float inTangent
        {
            get { return inTangentValue; }
        }

        public float outTangent
        {
            get { return outTangentValue; }
        }
    }

    // Keys sorted by time. Before the first key and after the last one the curve holds
    // that key's value; between two keys it is a cubic Hermite segment.
    public class AnimationCurve
    {
        private Keyframe[] keyframes = new Keyframe[0];

        public AnimationCurve()
        {
        }

        // A copy of the keys; setting stores a copy sorted by time.
        public Keyframe[] keys
        {
            get { return (Keyframe[])keyframes.Clone(); }
            set
            {
                // OrderBy is stable, so keys with equal times keep their order.
                keyframes = value == null ? new Keyframe[0] : value.OrderBy(k => k.time).ToArray();
            }
        }

        // Inserts the key in time order and returns its index; a key at a time that
        // already has one is not added and -1 is returned.
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < keyframes.Length && keyframes[index].time < key.time)
            {
                index++;
            }
            if (index < keyframes.Length && keyframes[index].time == key.time)
            {
                return -1;
            }
            Keyframe[] grown = new Keyframe[keyframes.Length + 1];
            Array.Copy(keyframes, 0, grown, 0, index);
            grown[index] = key;
            Array.Copy(keyframes, index, grown, index + 1, keyframes.Length - index);
            keyframes = grown;
            return index;
        }

        public float Evaluate(float time)
        {
            int count = keyframes.Length;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1 || time <= keyframes[0].time)
            {
                return keyframes[0].value;
            }
            if (time >= keyframes[count - 1].time)
            {
                return keyframes[count - 1].value;
            }

            // Last key whose time is <= time (binary search); the segment runs from it to the next key.
            int low = 0;
            int high = count - 1;
            while (high - low > 1)
            {
                int middle = (low + high) / 2;
                if (keyframes[middle].time <= time)
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
            Keyframe k0 = keyframes[low];
            Keyframe k1 = keyframes[high];

            // An infinite tangent on either side makes the segment a step holding the left key's value.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }

            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k0.value;
            }
            float t = (time - k0.time) / dt;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
        }
    }
}

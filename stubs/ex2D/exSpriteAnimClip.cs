// Stand-in for the ex2D toolkit's sprite animation clip asset: a named list of frames, each an
// atlas element shown for a time; the clip's length is the sum of its frames (0 with none).
using System;
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimClip : ScriptableObject
{
    [Serializable]
    public class FrameInfo
    {
        public exAtlas atlas;
        public int index;
        public float length;    // seconds the frame is shown
    }

    public List<FrameInfo> frameInfos = new List<FrameInfo>();
    public bool loop;           // starts over at the end, rather than stopping on the last frame

    public float length
    {
        get
        {
            float sum = 0f;
            if (frameInfos != null)
                foreach (FrameInfo f in frameInfos)
                    if (f != null) sum += f.length;
            return sum;
        }
    }

    /// <summary>The index of the frame shown at time t, or -1 with no frames.</summary>
    internal int FrameAt(float t)
    {
        if (frameInfos == null || frameInfos.Count == 0) return -1;
        float end = 0f;
        for (int i = 0; i < frameInfos.Count; i++)
        {
            end += frameInfos[i] != null ? frameInfos[i].length : 0f;
            if (t < end) return i;
        }
        return frameInfos.Count - 1;
    }
}

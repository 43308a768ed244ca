// Stand-in for the ex2D toolkit's sprite animation: plays one of its clips by name, showing each
// frame's atlas element on the object's sprite in turn; a clip lasts as long as its frames.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(exSprite))]
public class exSpriteAnimation : MonoBehaviour
{
    public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();

    exSpriteAnimClip current;   // the clip that plays, or the last one played
    float time;
    bool playing;
    int shownFrame = -1;

    /// <summary>Plays the clip of that name from its start; a name no clip has changes nothing.</summary>
    public void Play(string name)
    {
        exSpriteAnimClip clip = null;
        if (animations != null)
            foreach (exSpriteAnimClip c in animations)
                if (c != null && c.name == name) { clip = c; break; }
        if (clip == null) return;
        current = clip;
        time = 0f;
        playing = true;
        shownFrame = -1;
        ShowFrameAt(0f);
    }

    /// <summary>Stops the clip where it is; the sprite keeps the frame it shows.</summary>
    public void Stop()
    {
        playing = false;
    }

    void Update()
    {
        if (!playing || current == null) return;
        time += Time.deltaTime;
        float length = current.length;
        if (time >= length)
        {
            if (current.loop && length > 0f) time %= length;
            else
            {
                ShowFrameAt(length);
                playing = false;
                return;
            }
        }
        ShowFrameAt(time);
    }

    /// <summary>Shows the frame that covers time t (the last frame at or after the end).</summary>
    void ShowFrameAt(float t)
    {
        int frame = current.FrameAt(t);
        if (frame < 0 || frame == shownFrame) return;
        shownFrame = frame;
        exSpriteAnimClip.FrameInfo info = current.frameInfos[frame];
        exSprite sprite = GetComponent<exSprite>();
        if (sprite != null && info.atlas != null) sprite.SetSprite(info.atlas, info.index);
    }
}

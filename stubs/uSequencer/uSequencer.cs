// Stand-in for the uSequencer cutscene plug-in: a USSequencer plays the events below it in its
// hierarchy at their times (FireEvent, then ProcessEvent while they run) and then finishes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace uSequencer.Sequencer
{
    // The game imports this namespace; the plug-in's types it uses sit in the global namespace.
    static class NamespaceMarker { }
}

/// <summary>Names the event's place in the editor's event menu (editor only).</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class USequencerEventAttribute : Attribute
{
    public USequencerEventAttribute(string eventPath) { }
}

/// <summary>The name the editor shows for an event (editor only).</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class USequencerFriendlyNameAttribute : Attribute
{
    public USequencerFriendlyNameAttribute(string friendlyName) { }
}

/// <summary>Plays a cutscene: each frame it moves its running time on and runs the events found under
/// it (with their USTimelineContainer's affected object), ordered by FireTime; at Duration it stops.</summary>
public class USSequencer : MonoBehaviour
{
    [SerializeField] float duration = 10f;
    float runningTime;
    bool playing;
    List<USEventBase> events = new List<USEventBase>();
    readonly HashSet<USEventBase> fired = new HashSet<USEventBase>();
    readonly HashSet<USEventBase> ended = new HashSet<USEventBase>();

    public float Duration { get { return duration; } set { duration = value; } }

    public bool IsPlaying { get { return playing; } }

    public void Play()
    {
        if (!playing)
        {
            events = GetComponentsInChildren<USEventBase>(true).OrderBy(e => e.FireTime).ToList();
            fired.Clear();
            ended.Clear();
            runningTime = 0f;
        }
        playing = true;
        Advance(0f);
    }

    void Update()
    {
        if (IsPlaying) Advance(Time.deltaTime);
    }

    void Advance(float deltaTime)
    {
        runningTime = Mathf.Min(runningTime + deltaTime, duration);
        foreach (USEventBase e in events.ToArray())
        {
            if (e == null || ended.Contains(e)) continue;
            if (!fired.Contains(e))
            {
                if (runningTime < e.FireTime) continue;
                fired.Add(e);
                e.FireEvent();
            }
            if (e.Duration <= 0f) { ended.Add(e); continue; }
            float eventTime = runningTime - e.FireTime;
            if (eventTime >= e.Duration)
            {
                e.ProcessEvent(e.Duration);
                ended.Add(e);
            }
            else e.ProcessEvent(eventTime);
        }
        if (playing && runningTime >= duration) playing = false;
    }
}

/// <summary>Groups the timelines of one affected object.</summary>
public class USTimelineContainer : MonoBehaviour
{
    [SerializeField] Transform affectedObject;

    public Transform AffectedObject { get { return affectedObject; } set { affectedObject = value; } }
}

/// <summary>An event on a sequencer's timeline, from FireTime for Duration seconds (a Duration of 0
/// or less makes it instant). Its affected object is its own field when set, else its container's.</summary>
public abstract class USEventBase : MonoBehaviour
{
    [SerializeField] float fireTime;
    [SerializeField] float duration = -1f;
    [SerializeField] GameObject affectedObject;

    public float FireTime { get { return fireTime; } set { fireTime = value; } }

    public float Duration { get { return duration; } set { duration = value; } }

    public GameObject AffectedObject
    {
        get
        {
            if (affectedObject != null) return affectedObject;
            USTimelineContainer container = GetComponentInParent<USTimelineContainer>();
            return container != null && container.AffectedObject != null ? container.AffectedObject.gameObject : null;
        }
        set { affectedObject = value; }
    }

    public abstract void FireEvent();

    /// <summary>Called each frame while the event runs, with the time since it fired.</summary>
    public abstract void ProcessEvent(float runningTime);

    public virtual void StopEvent() { }

    public virtual void UndoEvent() { }
}

/// <summary>Plays audioClip on the affected object's AudioSource (added if missing).</summary>
public class USPlayAudioEvent : USEventBase
{
    public AudioClip audioClip;

    public override void FireEvent()
    {
        if (audioClip == null) { Debug.Log("USPlayAudioEvent: no clip to play"); return; }
        GameObject target = AffectedObject != null ? AffectedObject : gameObject;
        AudioSource source = target.GetComponent<AudioSource>();
        if (source == null) source = target.AddComponent<AudioSource>();
        source.clip = audioClip;
        source.Play();
    }

    public override void ProcessEvent(float runningTime) { }
}

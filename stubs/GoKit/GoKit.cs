// Stand-in for the GoKit tween library: Go.to/from run Tweens that really move their properties
// over time (eased, with iterations and ping-pong), driven each frame by a hidden runner object.
// End values are absolute (no caller asks for isRelative); a shake moves the local position.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Only these four curves exist here; GoKit itself offers many more ease types.
/// </summary>
public enum EaseType { Linear, ExpoIn, ExpoOut, CircOut }

public enum LoopType { RestartFromBeginning, PingPong }

/// <summary>
/// Only Update exists here and the runner always steps by Time.deltaTime; GoKit also offers late,
/// fixed and time-scale-independent updates.
/// </summary>
public enum UpdateType { Update }

public enum TweenState { Running, Paused, Complete, Destroyed }

public enum ShakeType { Position }

/// <summary>The static entry point: starts tweens and keeps the running ones.</summary>
public static class Go
{
    static GoRunner runner;

    static GoRunner Runner
    {
        get
        {
            if (runner == null)
            {
                GameObject go = new GameObject("GoKit");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<GoRunner>();
            }
            return runner;
        }
    }

    public static Tween to(object target, float duration, TweenConfig config)
    {
        Tween tween = new Tween(target, duration, config);
        addTween(tween);
        return tween;
    }

    public static Tween from(object target, float duration, TweenConfig config)
    {
        Tween tween = new Tween(target, duration, config);
        tween.isFrom = true;
        addTween(tween);
        return tween;
    }

    public static void addTween(AbstractTween tween)
    {
        List<AbstractTween> list = Runner.tweens;
        if (!list.Contains(tween)) list.Add(tween);
    }

    public static bool removeTween(AbstractTween tween)
    {
        return runner != null && runner.tweens.Remove(tween);
    }

    public static void killAllTweensWithTarget(object target)
    {
        if (runner == null) return;
        foreach (AbstractTween tween in runner.tweens.ToArray())
            if (tween.HasTarget(target)) { tween.state = TweenState.Destroyed; runner.tweens.Remove(tween); }
    }
}

/// <summary>The hidden object that advances the running tweens each frame.</summary>
class GoRunner : MonoBehaviour
{
    internal readonly List<AbstractTween> tweens = new List<AbstractTween>();

    void Update()
    {
        foreach (AbstractTween tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween)) continue;
            if (!tween.isValid()) { tweens.Remove(tween); continue; }
            tween.tick(Time.deltaTime);
            if (tween.state == TweenState.Destroyed || tween.state == TweenState.Complete)
                tweens.Remove(tween);
        }
    }
}

/// <summary>The fluent description of a tween: its properties and settings.</summary>
public class TweenConfig
{
    /// <summary>
    /// Delay, time scale and GoKit's other settings have no counterpart here, so a tween starts on
    /// its first frame and runs at normal speed.
    /// </summary>
    internal readonly List<TweenProperty> properties = new List<TweenProperty>();
    public int iterations = 1;
    public LoopType loopType = LoopType.RestartFromBeginning;
    public EaseType easeType = EaseType.Linear;
    public Action<AbstractTween> onCompleteHandler;

    TweenConfig Add(TweenProperty property) { properties.Add(property); return this; }

    public TweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.LocalPosition, null, endValue));
    }

    public TweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        return Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.Scale, null, endValue));
    }

    public TweenConfig rotation(Vector3 endValue, bool isRelative = false)
    {
        return Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.Eulers, null, endValue));
    }

    public TweenConfig localRotation(Vector3 endValue, bool isRelative = false)
    {
        return Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.LocalEulers, null, endValue));
    }

    public TweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
    {
        return Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.Member, propertyName, endValue));
    }

    public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        return Add(new FloatTweenProperty(propertyName, endValue));
    }

    public TweenConfig shake(Vector3 shakeMagnitude, ShakeType shakeType = ShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
    {
        // shakeType and useLocalProperties are ignored and the local position always moves,
        // whereas GoKit shakes the world position when useLocalProperties is false.
        return Add(new ShakeTweenProperty(shakeMagnitude, frameMod));
    }

    public TweenConfig setEaseType(EaseType easeType) { this.easeType = easeType; return this; }

    public TweenConfig setIterations(int iterations) { this.iterations = iterations; return this; }

    public TweenConfig onComplete(Action<AbstractTween> onComplete) { onCompleteHandler = onComplete; return this; }
}

/// <summary>What every tween and collection shares: time, iterations, state and callbacks.</summary>
public abstract class AbstractTween
{
    public int id;
    public TweenState state = TweenState.Running;
    public float duration;
    public float totalDuration;
    public int iterations = 1;
    public LoopType loopType = LoopType.RestartFromBeginning;
    public UpdateType updateType = UpdateType.Update;

    protected float elapsed;
    protected bool didBegin;
    bool didComplete;
    protected Action<AbstractTween> onCompleteHandler;

    internal bool Begun { get { return didBegin; } }

    protected void ComputeTotalDuration()
    {
        // This is plain duration times iterations, so GoKit's -1 for endless repetition gets no
        // special case here.
        totalDuration = duration * iterations;
    }

    public virtual bool isValid() { return true; }

    internal virtual bool HasTarget(object target) { return false; }

    public void setOnCompleteHandler(Action<AbstractTween> onComplete) { onCompleteHandler = onComplete; }

    /// <summary>Runs from where it stands, and joins the running tweens if it is not there.</summary>
    public void play()
    {
        state = TweenState.Running;
        Go.addTween(this);
    }

    public void goTo(float time)
    {
        ComputeTotalDuration();
        if (state == TweenState.Complete || state == TweenState.Destroyed) state = TweenState.Paused;
        SetTime(time);
    }

    public void goToAndPlay(float time)
    {
        goTo(time);
        play();
    }

    /// <summary>One frame: moves on by deltaTime.</summary>
    internal void tick(float deltaTime)
    {
        if (state != TweenState.Running) return;
        SetTime(elapsed + deltaTime);
    }

    /// <summary>Puts the tween at a time from its start: begins it if needed, sets the properties
    /// and completes it at its end (its callback then runs once).</summary>
    internal void SetTime(float time)
    {
        ComputeTotalDuration();
        if (!didBegin)
        {
            didBegin = true;
            OnBegin();
        }
        elapsed = Mathf.Clamp(time, 0f, totalDuration);
        bool finished = elapsed >= totalDuration;
        int iteration = duration > 0f ? (int)(elapsed / duration) : 0;
        float local = elapsed - iteration * duration;
        if (finished) { iteration = Math.Max(0, iterations - 1); local = duration; }
        if (loopType == LoopType.PingPong && iteration % 2 == 1) local = duration - local;
        Apply(local);
        if (finished)
        {
            if (!didComplete)
            {
                didComplete = true;
                state = TweenState.Complete;
                if (onCompleteHandler != null) onCompleteHandler(this);
            }
        }
        else
        {
            didComplete = false;
            if (state == TweenState.Complete) state = TweenState.Running;
        }
    }

    protected virtual void OnBegin() { }

    /// <summary>Sets everything for a time within one iteration (0 to duration).</summary>
    protected abstract void Apply(float time);
}

/// <summary>A tween of one target's properties.</summary>
public class Tween : AbstractTween
{
    public object target;
    public EaseType easeType;
    public bool isFrom;
    readonly List<TweenProperty> properties = new List<TweenProperty>();

    public Tween(object target, float duration, TweenConfig config) : this(target, duration, config, null) { }

    public Tween(object target, float duration, TweenConfig config, Action<AbstractTween> onComplete)
    {
        this.target = target;
        this.duration = duration;
        iterations = config.iterations;
        loopType = config.loopType;
        easeType = config.easeType;
        onCompleteHandler = onComplete ?? config.onCompleteHandler;
        foreach (TweenProperty p in config.properties) properties.Add(p.Clone());
        ComputeTotalDuration();
    }

    public override bool isValid() { return target as UnityEngine.Object != null; }

    internal override bool HasTarget(object target)
    {
        return ReferenceEquals(this.target, target) || (target != null && target.Equals(this.target));
    }

    protected override void OnBegin()
    {
        foreach (TweenProperty p in properties) p.Prepare(target, isFrom);
    }

    protected override void Apply(float time)
    {
        if (!isValid()) return;
        float t = duration > 0f ? Ease.Evaluate(easeType, Mathf.Clamp01(time / duration)) : 1f;
        foreach (TweenProperty p in properties) p.Set(t, time >= duration);
    }
}

/// <summary>Extension forms on Transform.</summary>
public static class GoKitTweenExtensions
{
    public static Tween localPositionFrom(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.from(self, duration, new TweenConfig().localPosition(endValue, isRelative));
    }

    public static Tween scaleFrom(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.from(self, duration, new TweenConfig().scale(endValue, isRelative));
    }
}

/// <summary>A group of tweens placed on one timeline; TweenChain and TweenFlow fill it.</summary>
public class AbstractTweenCollection : AbstractTween
{
    protected class TweenFlowItem
    {
        public float startTime;
        public float duration;
        public AbstractTween tween;

        public TweenFlowItem(float startTime, AbstractTween tween)
        {
            this.startTime = startTime;
            this.tween = tween;
            duration = tween.totalDuration;
        }
    }

    protected List<TweenFlowItem> _tweenFlows = new List<TweenFlowItem>();

    internal override bool HasTarget(object target)
    {
        foreach (TweenFlowItem item in _tweenFlows)
            if (item.tween != null && item.tween.HasTarget(target)) return true;
        return false;
    }

    protected override void Apply(float time)
    {
        foreach (TweenFlowItem item in _tweenFlows)
        {
            if (item.tween == null) continue;
            if (time < item.startTime && !item.tween.Begun) continue;
            item.tween.SetTime(Mathf.Clamp(time - item.startTime, 0f, item.duration));
        }
    }
}

/// <summary>Tweens one after another.</summary>
public class TweenChain : AbstractTweenCollection
{
    public TweenChain append(AbstractTween tween)
    {
        TweenFlowItem item = new TweenFlowItem(duration, tween);
        Go.removeTween(tween);
        _tweenFlows.Add(item);
        duration += item.duration;
        ComputeTotalDuration();
        return this;
    }
}

/// <summary>One property that a tween moves: it reads its start when the tween begins.</summary>
abstract class TweenProperty
{
    public TweenProperty Clone() { return (TweenProperty)MemberwiseClone(); }

    public abstract void Prepare(object target, bool isFrom);

    public abstract void Set(float easedTime, bool atEnd);

    protected static void Member(object target, string name, out Func<object> get, out Action<object> set)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            PropertyInfo p = type.GetProperty(name, flags | BindingFlags.DeclaredOnly);
            if (p != null)
            {
                get = () => p.GetValue(target, null);
                set = v => p.SetValue(target, v, null);
                return;
            }
            FieldInfo f = type.GetField(name, flags | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                get = () => f.GetValue(target);
                set = v => f.SetValue(target, v);
                return;
            }
        }
        throw new ArgumentException("GoKit: " + target.GetType().Name + " has no property or field named " + name);
    }
}

class FloatTweenProperty : TweenProperty
{
    readonly string name;
    readonly float value;
    float start;
    Func<object> get;
    Action<object> set;

    public FloatTweenProperty(string name, float value) { this.name = name; this.value = value; }

    public override void Prepare(object target, bool isFrom)
    {
        Member(target, name, out get, out set);
        start = Convert.ToSingle(get());
    }

    public override void Set(float t, bool atEnd) { set(atEnd ? value : start + (value - start) * t); }
}

class Vector3TweenProperty : TweenProperty
{
    public enum Kind { LocalPosition, Scale, Eulers, LocalEulers, Member }

    readonly Kind kind;
    readonly string name;
    readonly Vector3 value;
    Vector3 start, end;
    Func<Vector3> get;
    Action<Vector3> set;

    public Vector3TweenProperty(Kind kind, string name, Vector3 value)
    {
        this.kind = kind;
        this.name = name;
        this.value = value;
    }

    public override void Prepare(object target, bool isFrom)
    {
        Transform t = target as Transform;
        switch (kind)
        {
            case Kind.LocalPosition: get = () => t.localPosition; set = v => t.localPosition = v; break;
            case Kind.Scale: get = () => t.localScale; set = v => t.localScale = v; break;
            case Kind.Eulers: get = () => t.eulerAngles; set = v => t.eulerAngles = v; break;
            case Kind.LocalEulers: get = () => t.localEulerAngles; set = v => t.localEulerAngles = v; break;
            default:
                Member(target, name, out Func<object> g, out Action<object> s);
                get = () => (Vector3)g();
                set = v => s(v);
                break;
        }
        Vector3 current = get();
        if (isFrom) { start = value; end = current; } else { start = current; end = value; }
    }

    public override void Set(float t, bool atEnd) { set(atEnd ? end : start + (end - start) * t); }
}

/// <summary>Shakes the local position around its start by up to the magnitude, less and less
/// toward the end, every frameMod-th frame; at the end it is back at the start.</summary>
class ShakeTweenProperty : TweenProperty
{
    /// <summary>
    /// The fixed seed gives the same shake offsets on every run, unlike GoKit, which draws them
    /// from UnityEngine.Random.
    /// </summary>
    static readonly System.Random random = new System.Random(12345);
    readonly Vector3 magnitude;
    readonly int frameMod;
    Transform transform;
    Vector3 position;
    int frame;

    public ShakeTweenProperty(Vector3 magnitude, int frameMod)
    {
        this.magnitude = magnitude;
        this.frameMod = frameMod;
    }

    public override void Prepare(object target, bool isFrom)
    {
        transform = target as Transform;
        position = transform.localPosition;
        frame = 0;
    }

    Vector3 Offset(float t)
    {
        float k = 1f - t;
        return new Vector3(Next() * magnitude.x * k, Next() * magnitude.y * k, Next() * magnitude.z * k);
    }

    static float Next() { return (float)(random.NextDouble() * 2.0 - 1.0); }

    public override void Set(float t, bool atEnd)
    {
        if (transform == null) return;
        if (!atEnd && frame++ % frameMod != 0) return;
        transform.localPosition = atEnd ? position : position + Offset(t);
    }
}

/// <summary>The easing curves: each maps 0..1 to 0..1.</summary>
static class Ease
{
    static float In(Func<float, float> f, float t) { return f(t); }

    static float Out(Func<float, float> f, float t) { return 1f - f(1f - t); }

    public static float Evaluate(EaseType type, float t)
    {
        Func<float, float> expo = x => x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f));
        Func<float, float> circ = x => 1f - (float)Math.Sqrt(Math.Max(0f, 1f - x * x));
        switch (type)
        {
            case EaseType.ExpoIn: return In(expo, t);
            case EaseType.ExpoOut: return Out(expo, t);
            case EaseType.CircOut: return Out(circ, t);
            default: return t;
        }
    }
}

// Stand-in for the GoKit tween library: Go.to/from run Tweens that really move their properties
// over time (eased, with iterations and ping-pong), driven each frame by a hidden runner object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum EaseType
{
    Linear,
    SineIn, SineOut, SineInOut,
    QuadIn, QuadOut, QuadInOut,
    CubicIn, CubicOut, CubicInOut,
    QuartIn, QuartOut, QuartInOut,
    QuintIn, QuintOut, QuintInOut,
    ExpoIn, ExpoOut, ExpoInOut,
    CircIn, CircOut, CircInOut,
    ElasticIn, ElasticOut, ElasticInOut,
    BackIn, BackOut, BackInOut,
    BounceIn, BounceOut, BounceInOut
}

public enum LoopType { RestartFromBeginning, PingPong }

public enum UpdateType { Update, LateUpdate, FixedUpdate, TimeScaleIndependentUpdate }

public enum TweenState { Running, Paused, Complete, Destroyed }

[Flags]
public enum ShakeType { Position = 1, Scale = 2, Eulers = 4 }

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
                go.hideFlags = HideFlags.HideInHierarchy;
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

    internal static bool IsRunning(AbstractTween tween) { return runner != null && runner.tweens.Contains(tween); }
}

/// <summary>The hidden object that advances the running tweens each frame.</summary>
class GoRunner : MonoBehaviour
{
    internal readonly List<AbstractTween> tweens = new List<AbstractTween>();

    void Update()
    {
        Advance(UpdateType.Update, Time.deltaTime);
        Advance(UpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
    }

    void LateUpdate() { Advance(UpdateType.LateUpdate, Time.deltaTime); }

    void FixedUpdate() { Advance(UpdateType.FixedUpdate, Time.deltaTime); }

    void Advance(UpdateType type, float deltaTime)
    {
        foreach (AbstractTween tween in tweens.ToArray())
        {
            if (tween.updateType != type || !tweens.Contains(tween)) continue;
            if (!tween.isValid()) { tweens.Remove(tween); continue; }
            tween.tick(deltaTime);
            if (tween.state == TweenState.Destroyed || (tween.state == TweenState.Complete && tween.autoRemoveOnComplete))
                tweens.Remove(tween);
        }
    }
}

/// <summary>The fluent description of a tween: its properties and settings.</summary>
public class TweenConfig
{
    internal readonly List<TweenProperty> properties = new List<TweenProperty>();
    public int id;
    public float delay;
    public int iterations = 1;
    public float timeScale = 1f;
    public LoopType loopType = LoopType.RestartFromBeginning;
    public EaseType easeType = EaseType.Linear;
    public UpdateType updateType = UpdateType.Update;
    public Action<AbstractTween> onCompleteHandler;

    TweenConfig Add(TweenProperty property) { properties.Add(property); return this; }

    public TweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.LocalPosition, null, endValue, isRelative));
    }

    public TweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        return Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.Scale, null, endValue, isRelative));
    }

    public TweenConfig rotation(Vector3 endValue, bool isRelative = false)
    {
        return Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.Eulers, null, endValue, isRelative));
    }

    public TweenConfig localRotation(Vector3 endValue, bool isRelative = false)
    {
        return Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.LocalEulers, null, endValue, isRelative));
    }

    public TweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
    {
        return Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.Member, propertyName, endValue, isRelative));
    }

    public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        return Add(new FloatTweenProperty(propertyName, endValue, isRelative));
    }

    public TweenConfig shake(Vector3 shakeMagnitude, ShakeType shakeType = ShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
    {
        return Add(new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties));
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
    public float delay;
    public int iterations = 1;
    public float timeScale = 1f;
    public LoopType loopType = LoopType.RestartFromBeginning;
    public UpdateType updateType = UpdateType.Update;
    public bool autoRemoveOnComplete = true;

    protected float elapsed;
    float delayLeft = -1f;
    protected bool didBegin;
    bool didComplete;
    protected Action<AbstractTween> onCompleteHandler;

    internal bool Begun { get { return didBegin; } }

    protected void ComputeTotalDuration()
    {
        totalDuration = iterations < 0 ? float.PositiveInfinity : duration * iterations;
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
        delayLeft = 0f;
        goTo(time);
        play();
    }

    /// <summary>One frame: waits out the delay, then moves on by deltaTime.</summary>
    internal void tick(float deltaTime)
    {
        if (state != TweenState.Running) return;
        if (delayLeft < 0f) delayLeft = delay;
        if (delayLeft > 0f)
        {
            delayLeft -= deltaTime;
            if (delayLeft > 0f) return;
            deltaTime = -delayLeft;
            delayLeft = 0f;
        }
        SetTime(elapsed + deltaTime * timeScale);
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
        id = config.id;
        delay = config.delay;
        iterations = config.iterations;
        timeScale = config.timeScale;
        loopType = config.loopType;
        easeType = config.easeType;
        updateType = config.updateType;
        onCompleteHandler = onComplete ?? config.onCompleteHandler;
        foreach (TweenProperty p in config.properties) properties.Add(p.Clone());
        ComputeTotalDuration();
    }

    public override bool isValid()
    {
        if (target == null) return false;
        UnityEngine.Object o = target as UnityEngine.Object;
        return ReferenceEquals(o, null) || o != null;
    }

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

/// <summary>A group of tweens placed on one timeline; TweenChain and TweenFlow fill it. A member's
/// own delay is not used: its place on the timeline is its start.</summary>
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

    public override bool isValid() { return true; }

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

    protected static Transform TransformOf(object target)
    {
        if (target is Transform t) return t;
        if (target is GameObject g) return g.transform;
        if (target is Component c) return c.transform;
        return null;
    }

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
    readonly bool relative;
    float start, end;
    Func<object> get;
    Action<object> set;

    public FloatTweenProperty(string name, float value, bool relative) { this.name = name; this.value = value; this.relative = relative; }

    public override void Prepare(object target, bool isFrom)
    {
        Member(target, name, out get, out set);
        float current = Convert.ToSingle(get());
        float given = relative ? current + value : value;
        if (isFrom) { start = given; end = current; } else { start = current; end = given; }
    }

    public override void Set(float t, bool atEnd) { set(atEnd ? end : start + (end - start) * t); }
}

class Vector3TweenProperty : TweenProperty
{
    public enum Kind { LocalPosition, Position, Scale, Eulers, LocalEulers, Member }

    readonly Kind kind;
    readonly string name;
    readonly Vector3 value;
    readonly bool relative;
    Vector3 start, end;
    Func<Vector3> get;
    Action<Vector3> set;

    public Vector3TweenProperty(Kind kind, string name, Vector3 value, bool relative)
    {
        this.kind = kind;
        this.name = name;
        this.value = value;
        this.relative = relative;
    }

    public override void Prepare(object target, bool isFrom)
    {
        Transform t = TransformOf(target);
        switch (kind)
        {
            case Kind.LocalPosition: get = () => t.localPosition; set = v => t.localPosition = v; break;
            case Kind.Position: get = () => t.position; set = v => t.position = v; break;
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
        Vector3 given = relative ? current + value : value;
        if (isFrom) { start = given; end = current; } else { start = current; end = given; }
    }

    public override void Set(float t, bool atEnd) { set(atEnd ? end : start + (end - start) * t); }
}

/// <summary>Shakes position, scale or eulers around their start by up to the magnitude, less and
/// less toward the end, every frameMod-th frame; at the end they are back at the start.</summary>
class ShakeTweenProperty : TweenProperty
{
    static readonly System.Random random = new System.Random(12345);
    readonly Vector3 magnitude;
    readonly ShakeType type;
    readonly int frameMod;
    readonly bool local;
    Transform transform;
    Vector3 position, scale, eulers;
    int frame;

    public ShakeTweenProperty(Vector3 magnitude, ShakeType type, int frameMod, bool local)
    {
        this.magnitude = magnitude;
        this.type = type;
        this.frameMod = Math.Max(1, frameMod);
        this.local = local;
    }

    public override void Prepare(object target, bool isFrom)
    {
        transform = TransformOf(target);
        position = local ? transform.localPosition : transform.position;
        scale = transform.localScale;
        eulers = local ? transform.localEulerAngles : transform.eulerAngles;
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
        if ((type & ShakeType.Position) != 0)
        {
            Vector3 v = atEnd ? position : position + Offset(t);
            if (local) transform.localPosition = v; else transform.position = v;
        }
        if ((type & ShakeType.Scale) != 0) transform.localScale = atEnd ? scale : scale + Offset(t);
        if ((type & ShakeType.Eulers) != 0)
        {
            Vector3 v = atEnd ? eulers : eulers + Offset(t);
            if (local) transform.localEulerAngles = v; else transform.eulerAngles = v;
        }
    }
}

/// <summary>The easing curves: each maps 0..1 to 0..1 (some overshoot on the way).</summary>
static class Ease
{
    const float HalfPi = Mathf.PI / 2f;

    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    static float In(Func<float, float> f, float t) { return f(t); }

    static float Out(Func<float, float> f, float t) { return 1f - f(1f - t); }

    static float InOut(Func<float, float> f, float t) { return t < 0.5f ? f(t * 2f) / 2f : 1f - f((1f - t) * 2f) / 2f; }

    static float Elastic(float t)
    {
        if (t <= 0f || t >= 1f) return t;
        return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * (2f * Mathf.PI) / 0.3f);
    }

    public static float Evaluate(EaseType type, float t)
    {
        Func<float, float> sine = x => 1f - Mathf.Cos(x * HalfPi);
        Func<float, float> quad = x => x * x;
        Func<float, float> cubic = x => x * x * x;
        Func<float, float> quart = x => x * x * x * x;
        Func<float, float> quint = x => x * x * x * x * x;
        Func<float, float> expo = x => x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f));
        Func<float, float> circ = x => 1f - (float)Math.Sqrt(Math.Max(0f, 1f - x * x));
        Func<float, float> back = x => x * x * (2.70158f * x - 1.70158f);
        Func<float, float> bounce = x => 1f - Bounce(1f - x);
        switch (type)
        {
            case EaseType.SineIn: return In(sine, t);
            case EaseType.SineOut: return Out(sine, t);
            case EaseType.SineInOut: return InOut(sine, t);
            case EaseType.QuadIn: return In(quad, t);
            case EaseType.QuadOut: return Out(quad, t);
            case EaseType.QuadInOut: return InOut(quad, t);
            case EaseType.CubicIn: return In(cubic, t);
            case EaseType.CubicOut: return Out(cubic, t);
            case EaseType.CubicInOut: return InOut(cubic, t);
            case EaseType.QuartIn: return In(quart, t);
            case EaseType.QuartOut: return Out(quart, t);
            case EaseType.QuartInOut: return InOut(quart, t);
            case EaseType.QuintIn: return In(quint, t);
            case EaseType.QuintOut: return Out(quint, t);
            case EaseType.QuintInOut: return InOut(quint, t);
            case EaseType.ExpoIn: return In(expo, t);
            case EaseType.ExpoOut: return Out(expo, t);
            case EaseType.ExpoInOut: return InOut(expo, t);
            case EaseType.CircIn: return In(circ, t);
            case EaseType.CircOut: return Out(circ, t);
            case EaseType.CircInOut: return InOut(circ, t);
            case EaseType.ElasticIn: return In(Elastic, t);
            case EaseType.ElasticOut: return Out(Elastic, t);
            case EaseType.ElasticInOut: return InOut(Elastic, t);
            case EaseType.BackIn: return In(back, t);
            case EaseType.BackOut: return Out(back, t);
            case EaseType.BackInOut: return InOut(back, t);
            case EaseType.BounceIn: return In(bounce, t);
            case EaseType.BounceOut: return Out(bounce, t);
            case EaseType.BounceInOut: return InOut(bounce, t);
            default: return t;
        }
    }
}

// The Unity stand-in's Invoke and coroutine runner: Invokes by name on scaled time, coroutines that
// wait a frame, scaled seconds, the end of the frame, a nested routine or a custom
// instruction, and stop with their object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Headless
{
    static class Scheduler
    {
        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
        }

        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> routines = new List<Coroutine>();

        internal static void Clear() { invokes.Clear(); routines.Clear(); }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.due > Time.time || !invokes.Contains(e)) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (e.rate > 0f) e.due += e.rate; else invokes.Remove(e);
                if (!Messages.Send(e.owner, e.method))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        internal static void Forget(Component c)
        {
            invokes.RemoveAll(e => e.owner == (object)c);
            routines.RemoveAll(r => r.owner == (object)c);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            // A null routine gives null here without any error, while Unity's StartCoroutine
            // throws a NullReferenceException for a null routine.
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in routines.Where(r => r.owner == (object)owner && which(r)).ToArray())
                Finish(c, false);
        }

        static void Finish(Coroutine c, bool resumeParent)
        {
            c.done = true;
            routines.Remove(c);
            if (c.child != null && !c.child.done) Finish(c.child, false);
            if (c.parent != null)
            {
                if (resumeParent && !c.parent.done) Advance(c.parent);
                else if (!resumeParent && !c.parent.done) Finish(c.parent, false);
            }
        }

        static void Advance(Coroutine c)
        {
            c.wait = Coroutine.Wait.Frame;
            c.child = null;
            c.frame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more) { Finish(c, true); return; }
            object y = c.routine.Current;
            c.current = y;
            if (y is WaitForSeconds s) { c.wait = Coroutine.Wait.Seconds; c.until = Time.time + s.seconds; }
            else if (y is WaitForEndOfFrame) c.wait = Coroutine.Wait.EndOfFrame;
            else if (y is IEnumerator nested)
            {
                Coroutine child = new Coroutine(c.owner, nested) { parent = c };
                c.child = child;
                c.wait = Coroutine.Wait.Child;
                routines.Add(child);
                Advance(child);
            }
            else if (y is Coroutine other) { c.wait = Coroutine.Wait.Other; c.other = other; }
            else if (y is CustomYieldInstruction) c.wait = Coroutine.Wait.Custom;
            else if (y is AsyncOperation) c.wait = Coroutine.Wait.Async;
        }

        static bool Ready(Coroutine c)
        {
            if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) return false;
            switch (c.wait)
            {
                case Coroutine.Wait.Frame: return c.frame < Time.frameCount;
                case Coroutine.Wait.Seconds: return Time.time >= c.until && c.frame < Time.frameCount;
                case Coroutine.Wait.Other: return c.other == null || c.other.done;
                case Coroutine.Wait.Custom: return !((CustomYieldInstruction)c.current).keepWaiting;
                case Coroutine.Wait.Async: return ((AsyncOperation)c.current).isDone;
                default: return false;
            }
        }

        internal static void RunFrame()
        {
            foreach (Coroutine c in routines.ToArray())
                if (routines.Contains(c) && Ready(c)) Advance(c);
        }


        internal static void RunEndOfFrame() { RunKind(Coroutine.Wait.EndOfFrame); }

        static void RunKind(Coroutine.Wait kind)
        {
            foreach (Coroutine c in routines.ToArray())
                if (routines.Contains(c) && c.wait == kind && !c.done && !c.owner.destroyed && c.owner.gameObject.activeInHierarchy)
                    Advance(c);
        }
    }
}

// Stand-in for Unity's coroutine handle and yield instructions, which the headless Player's
// scheduler waits on.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Child, Other, Custom, Async }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Wait wait;
        internal float until;
        internal int frame;
        internal object current;
        internal Coroutine parent;
        internal Coroutine child;
        internal Coroutine other;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }


    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    /// <summary>
    /// Only isDone is given in this stub; Unity's AsyncOperation also has progress, priority and
    /// allowSceneActivation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneWhen = () => true;

        public bool isDone { get { return doneWhen(); } }
    }
}

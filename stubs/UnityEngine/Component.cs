// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the lookups that pass on to the
// GameObject, enabled with OnEnable/OnDisable, Invoke and coroutines run by the headless Player.
using System.Collections;
using UnityEngine.Headless;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } internal set { go = value; } }

        public Transform transform { get { return go.transform; } }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where Component.tag can also be set.
        /// </summary>
        public string tag { get { return go.tag; } }

        public bool CompareTag(string tag) { return go.CompareTag(tag); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T[] GetComponents<T>() { return go.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        /// <summary>The T on this object and its parents, nearest first; those on inactive objects only when asked.</summary>
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            System.Collections.Generic.List<T> found = new System.Collections.Generic.List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (awoken && go != null && go.activeInHierarchy)
                {
                    if (value) Lifecycle.Enable(this); else Lifecycle.Disable(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = Messages.Call(this, methodName) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            Coroutine c = Scheduler.Start(this, routine);
            if (c != null) c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(string methodName) { Scheduler.Stop(this, r => r.methodName == methodName); }

        public void StopAllCoroutines() { Scheduler.Stop(this, r => true); }
    }
}

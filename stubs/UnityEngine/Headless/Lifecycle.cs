// The Unity stand-in's message plumbing: Awake/OnEnable/OnDisable as objects come and go, and
// messages found by name on the most-derived class first, private or public, as Unity finds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Headless
{
    static class Lifecycle
    {
        /// <summary>A component added to an active object wakes at once, or with the scene being built.</summary>
        internal static void Added(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (Player.Deferring) Player.Defer(b); else Wake(b);
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
            }
            if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b) { Messages.Send(b, "OnEnable"); }

        internal static void Disable(Behaviour b)
        {
            Messages.Send(b, "OnDisable");
        }

        /// <summary>The object and its children that are now active get Awake (once) and OnEnable.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || c.destroyed || !go.activeInHierarchy) continue;
                if (Player.Deferring && !b.awoken) { Player.Defer(b); continue; }
                if (!b.awoken) Wake(b); else if (b.enabled) Enable(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        /// <summary>The object and its active children get OnDisable; their coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || c.destroyed) continue;
                if (b is MonoBehaviour mb) Scheduler.Stop(mb, r => true);
                if (b.awoken && b.enabled) Disable(b);
            }
        }
    }

    public static class Messages
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        static MethodInfo Find(Type type, string name, int argc)
        {
            string key = type.FullName + ":" + name + ":" + argc;
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
                found = ms.FirstOrDefault(m => m.GetParameters().Length == argc) ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (found != null) break;
            }
            cache[key] = found;
            return found;
        }

        public static bool Has(Type type, string name) { return Find(type, name, 0) != null; }

        /// <summary>Calls the method by name and starts it as a coroutine if it is one; false when there is none.</summary>
        public static bool Send(object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return false;
            object result = Invoke(target, m, args);
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        /// <summary>Calls the method by name and gives back what it returns.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return null;
            return Invoke(target, m, args);
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] callArgs = ps.Length == 0 ? null : new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                callArgs[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            try
            {
                return m.Invoke(target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum && value is string s) return Enum.Parse(type, s);
            try { return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture); }
            catch (Exception) { return value; }
        }
    }
}

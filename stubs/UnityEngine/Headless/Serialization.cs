// The Unity stand-in's view of serialized fields: which fields Unity would serialize, the empty
// values its serializer gives a new component, and Instantiate's copy of a whole hierarchy with its
// references re-pointed inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Headless
{
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static bool IsSerializableClass(Type t)
        {
            return t.IsSerializable && !t.IsPrimitive && !t.IsEnum && t != typeof(string)
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            if (t.Namespace == "UnityEngine" && (t.IsValueType || t == typeof(AnimationCurve) || t == typeof(Gradient))) return true;
            // An abstract class marked [Serializable] passes this check here. Without
            // [SerializeReference], Unity does not serialize fields of abstract type. New then
            // gives null for such a field in FillDefaults.
            return IsSerializableClass(t) && !t.IsGenericTypeDefinition;
        }

        static bool IsElement(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t); }

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, const or [NonSerialized].</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType))
                        list.Add(f);
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        /// <summary>What Unity's serializer gives a new object: no null strings, arrays, lists or serializable classes.</summary>
        internal static void FillDefaults(object target) { FillDefaults(target, 0); }

        static void FillDefaults(object target, int depth)
        {
            // Nested serializable classes below depth 7 are not filled and keep their null fields.
            // Unity's serializer goes further: its depth limit is 10.
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else v = New(t);
                    f.SetValue(target, v);
                }
                if (v != null && !t.IsArray && !(v is IList) && !(v is string) && IsSerializableClass(t)) FillDefaults(v, depth + 1);
            }
        }

        static object New(Type t)
        {
            if (t.IsAbstract || t.IsInterface) return null;
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>A copy of a serialized value, with references to objects of the copied hierarchy re-pointed.</summary>
        internal static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
                return copy;
            }
            Type t = v.GetType();
            if (v is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            if (v is AnimationCurve curve) return new AnimationCurve { keys = curve.keys };
            if (v is Gradient gradient) return new Gradient { colorKeys = gradient.colorKeys, alphaKeys = gradient.alphaKeys };
            if (t.IsValueType || !IsSerializableClass(t)) return v;
            object obj = New(t);
            CopyFields(v, obj, map);
            return obj;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        /// <summary>An engine component keeps its state in its own fields: all of them are copied.</summary>
        internal static void CopyEngineFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(to, Copy(f.GetValue(from), map));
        }
    }

    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (!(pair.Key is Component c) || c is Transform) continue;
                if (c.GetType().Assembly == typeof(Object).Assembly) Serialization.CopyEngineFields(c, pair.Value, map);
                else Serialization.CopyFields(c, pair.Value, map);
            }
            Transform t = copy.transform;
            if (parent != null) t.SetParentQuiet(parent, worldPositionStays);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            if (copy.activeInHierarchy) Lifecycle.Activate(copy);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            if (st.GetType() != typeof(Transform))
            {
                ct = (Transform)Activator.CreateInstance(st.GetType(), true);
                ct.gameObject = copy;
                copy.transform.HandOverTo(ct);
                copy.components[0] = ct;
                foreach (FieldInfo f in st.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(ct, f.GetValue(st));
            }
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.SetParentQuiet(ct, false);
            }
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            if (original.GetType().Assembly == typeof(Object).Assembly) Serialization.CopyEngineFields(original, copy, null);
            else Serialization.CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) { Messages.Send(copy, "Awake"); Messages.Send(copy, "OnEnable"); }
            return copy;
        }
    }
}

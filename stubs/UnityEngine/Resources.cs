// Stand-in for Unity's Resources, ScriptableObject, TextAsset and JsonUtility. Assets come from the
// files copied from src/Resources: text files are TextAssets; a JSON file whose "m_Script" names a
// ScriptableObject class (or that is asked for as one) is that object, its serialized fields filled
// from the JSON; prefabs and other assets come from the host's registry; anything else is missing (null).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Headless;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(so);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(byte[] data) { this.data = data; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }

        public byte[] bytes { get { return data; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object registered = Player.GetAsset(path);
            if (registered != null)
            {
                if (systemTypeInstance.IsInstanceOfType(registered)) return registered;
                if (registered is GameObject prefab && typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
            }
            string dir = Path.GetDirectoryName(Path.Combine(Player.ResourcesRoot, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                .OrderBy(f => f).FirstOrDefault();
            if (file == null) return null;
            Object asset = LoadFile(file, systemTypeInstance);
            return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            string prefix = path.Length == 0 ? "" : path.TrimEnd('/') + "/";
            foreach (string p in Player.PrefabPaths.Where(p => p.StartsWith(prefix)).ToArray())
                found.Add(Player.GetAsset(p));
            string dir = Path.Combine(Player.ResourcesRoot, path);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    found.Add(LoadFile(file, systemTypeInstance));
            return found.Where(o => o != null && systemTypeInstance.IsInstanceOfType(o)).ToArray();
        }

        /// <summary>
        /// UnloadAsset does nothing in this stub: the asset stays in the load cache and keeps its
        /// state. Unity frees the asset's memory, and a later Load reads it again.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        static Object LoadFile(string file, Type wanted)
        {
            string key = file + "|" + (typeof(ScriptableObject).IsAssignableFrom(wanted) ? wanted.FullName : "");
            if (cache.TryGetValue(key, out Object cached)) return cached;
            Object asset = null;
            string text = Path.GetExtension(file) == ".json" ? File.ReadAllText(file) : null;
            Type soType = typeof(ScriptableObject).IsAssignableFrom(wanted) && wanted != typeof(ScriptableObject) ? wanted : null;
            if (text != null && soType == null && text.TrimStart().StartsWith("{"))
            {
                string script = (string)JObject.Parse(text)["m_Script"];
                if (script != null) soType = FindType(script);
            }
            if (soType != null && text != null)
            {
                ScriptableObject so = ScriptableObject.CreateInstance(soType);
                JsonUtility.FromJsonOverwrite(text, so);
                asset = so;
            }
            else if (soType == null)
            {
                Type made = AssetFiles.TypeFor(file, wanted);
                asset = made == null ? null : AssetFiles.Make(file, made);
            }
            if (asset != null) asset.name = Path.GetFileNameWithoutExtension(file);
            cache[key] = asset;
            return asset;
        }

        internal static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }
    }

    /// <summary>Unity's JsonUtility: the serialized fields of an object, as JSON; object references are left out.</summary>
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Serialization.Fields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }
}

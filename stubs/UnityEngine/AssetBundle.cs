// Stand-in for Unity's AssetBundle and Caching: a bundle is a folder of asset files; art loads as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>
    /// The assets of one bundle folder. An asset is the file whose name without extension is the asset's
    /// name (compared ignoring case, as Unity does). Asked for by type, a file gives an object of that type:
    /// a TextAsset of its bytes, a ScriptableObject filled from its JSON, or a blank Material, Texture2D,
    /// Shader, ... named after it (a GameObject gets the parts its file lists, a line each). Asked for without a type, the extension decides (see AssetFiles).
    /// The same asset loaded twice is the same object, as in Unity.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>(StringComparer.Ordinal);

        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.Ordinal);
        string folder;

        AssetBundle() { }

        /// <summary>Opens the bundle folder; null with an error when it is not one, or when it is open already.</summary>
        internal static AssetBundle LoadFromFolder(string path)
        {
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            if (!Directory.Exists(full))
            {
                Debug.LogError("The AssetBundle '" + path + "' could not be loaded: it is not a bundle folder.");
                return null;
            }
            if (loaded.TryGetValue(full, out AssetBundle open) && open != null)
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            AssetBundle bundle = new AssetBundle();
            bundle.folder = full;
            bundle.name = Path.GetFileName(full);
            loaded[full] = bundle;
            return bundle;
        }

        internal static bool IsOpen(string path)
        {
            return loaded.TryGetValue(Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar), out AssetBundle open) && open != null;
        }

        internal static void Reset()
        {
            foreach (AssetBundle b in loaded.Values.ToArray()) if (b != null) b.Unload(false);
            loaded.Clear();
        }

        string[] Files()
        {
            if (destroyed || !Directory.Exists(folder)) return new string[0];
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        string FileOf(string assetName)
        {
            if (assetName == null) return null;
            string[] files = Files();
            return files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == assetName)
                ?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), assetName, StringComparison.OrdinalIgnoreCase));
        }

        public bool Contains(string name) { return FileOf(name) != null; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public Object LoadAsset(string name, Type type)
        {
            if (destroyed) { Debug.LogError("The AssetBundle has been unloaded."); return null; }
            string file = FileOf(name);
            return file == null ? null : Load(file, type ?? typeof(Object));
        }

        Object Load(string file, Type type)
        {
            Type made = AssetFiles.TypeFor(file, type);
            if (made == null) return null;
            string key = file + "|" + made.FullName;
            if (assets.TryGetValue(key, out Object cached) && cached != null) return cached;
            Object asset = AssetFiles.Make(file, made);
            if (asset != null) assets[key] = asset;
            return asset;
        }

        /// <summary>Closes the bundle; with true, the assets loaded from it are destroyed as well.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object asset in assets.Values)
                    if (asset != null) asset.destroyed = true;
            assets.Clear();
            if (folder != null && loaded.TryGetValue(folder, out AssetBundle open) && ReferenceEquals(open, this)) loaded.Remove(folder);
            destroyed = true;
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }

    /// <summary>Asset files made into objects: the text ones as TextAssets, the rest as blank placeholders.</summary>
    static class AssetFiles
    {
        static readonly Dictionary<string, Type> byExtension = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { ".png", typeof(Texture2D) }, { ".jpg", typeof(Texture2D) }, { ".jpeg", typeof(Texture2D) },
            { ".tga", typeof(Texture2D) }, { ".psd", typeof(Texture2D) }, { ".tif", typeof(Texture2D) },
            { ".mat", typeof(Material) }, { ".sbsar", typeof(ProceduralMaterial) }, { ".shader", typeof(Shader) },
            { ".wav", typeof(AudioClip) }, { ".ogg", typeof(AudioClip) }, { ".mp3", typeof(AudioClip) },
            { ".prefab", typeof(GameObject) }, { ".fbx", typeof(GameObject) },
        };

        /// <summary>The type the file loads as when asked for as wanted; null when it cannot be one.</summary>
        internal static Type TypeFor(string file, Type wanted)
        {
            Type natural = byExtension.TryGetValue(Path.GetExtension(file), out Type t) ? t : typeof(TextAsset);
            if (wanted.IsAssignableFrom(natural)) return natural;
            if (wanted == typeof(Texture)) return typeof(Texture2D);
            if (wanted.IsAbstract || wanted == typeof(ScriptableObject) || !typeof(Object).IsAssignableFrom(wanted)
                || typeof(Component).IsAssignableFrom(wanted)) return null;
            return wanted;
        }

        /// <summary>The object of type made for the file, named after it.</summary>
        internal static Object Make(string file, Type made)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            if (made == typeof(TextAsset))
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(made))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(made);
                string text = File.ReadAllText(file);
                if (text.TrimStart().StartsWith("{")) JsonUtility.FromJsonOverwrite(text, so);
                asset = so;
            }
            else if (made == typeof(GameObject))
            {
                // A prefab file lists its parts, one child name a line; each part carries a MeshRenderer.
                string[] parts = File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
                asset = Player.BuildAsset(() =>
                {
                    GameObject go = new GameObject(name);
                    foreach (string part in parts)
                    {
                        GameObject child = new GameObject(part);
                        child.transform.SetParent(go.transform, false);
                        child.AddComponent<MeshRenderer>();
                    }
                    return go;
                });
            }
            else if (made == typeof(Shader))
            {
                asset = Shader.Find(name);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(made, true);
                if (asset is Texture2D texture && ImageFiles.TryReadSize(File.ReadAllBytes(file), out int w, out int h))
                {
                    texture.width = w;
                    texture.height = h;
                }
            }
            asset.name = name;
            return asset;
        }
    }
}

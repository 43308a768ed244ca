// The headless player of the Unity stand-in: it keeps the scene's objects, runs the frames
// (Starts, FixedUpdate, Update, Invokes and coroutines, LateUpdate, the end of the frame, the
// destroys, a pending scene load) and holds what the host registers: scene builders and prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Headless
{
    public static class Player
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> prefabBuilders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static List<Behaviour> deferred;
        static string pendingScene;

        /// <summary>While true, new GameObjects are assets (prefabs): outside the scene, with no messages.</summary>
        public static bool BuildingAsset { get; private set; }

        public static string LoadedScene { get; private set; } = "";

        public static int LoadedSceneIndex { get; private set; }

        /// <summary>How many scenes have been built since the start.</summary>
        public static int SceneLoads { get; private set; }

        public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");

        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static bool Development { get; set; }

        public static bool QuitRequested { get; private set; }

        public static event Action<string> SceneBuilt;

        public static IEnumerable<string> SceneNames { get { return sceneBuilders.Keys; } }

        /// <summary>Starts anew: no objects, no assets, time at zero, the given data folder and seed.</summary>
        public static void Reset(string dataPath, int seed, bool development)
        {
            // OnDestroy may make new objects (a singleton asked for once more): those go too.
            for (int i = 0; i < 10 && objects.Any(g => !g.destroyed); i++)
                foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            pendingDestroys.Clear();
            prefabs.Clear();
            sceneBuilders.Clear();
            prefabBuilders.Clear();
            Scheduler.Clear();
            Resources.ClearCache();
            pendingScene = null;
            LoadedScene = "";
            QuitRequested = false;
            DataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            Development = development;
            PlayerPrefs.Reload();
            Random.InitState(seed);
            Time.Reset();
            Input.Clear();
            RenderSettings.Reset();
            AudioListener.Reset();
            AssetBundle.Reset();
        }

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

        public static void RegisterPrefab(string path, Func<GameObject> builder) { RegisterAsset(path, builder); }

        /// <summary>Registers any asset that Resources.Load finds at path: a prefab, or a ScriptableObject
        /// (a data asset that refers to prefabs, as the editor saves them).</summary>
        public static void RegisterAsset(string path, Func<Object> builder) { prefabBuilders[path] = builder; prefabs.Remove(path); }

        /// <summary>Makes an asset: the objects that build makes are assets, kept outside the scene.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try { return build(); }
            finally { BuildingAsset = was; }
        }

        /// <summary>The registered asset at path, made on first use; null if none.</summary>
        internal static Object GetAsset(string path)
        {
            if (prefabs.TryGetValue(path, out Object asset)) return asset;
            if (!prefabBuilders.TryGetValue(path, out Func<Object> builder)) return null;
            asset = BuildAsset(builder);
            prefabs[path] = asset;
            return asset;
        }

        internal static GameObject GetPrefab(string path) { return GetAsset(path) as GameObject; }

        internal static IEnumerable<string> PrefabPaths { get { return prefabBuilders.Keys; } }

        internal static void Register(GameObject go) { objects.Add(go); }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed).ToArray();
        }

        public static IEnumerable<GameObject> Roots()
        {
            return objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray();
        }

        internal static bool Deferring { get { return deferred != null; } }

        internal static void Defer(Behaviour b) { deferred.Add(b); }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay <= 0f && !(obj is GameObject) && !(obj is Component)) { DestroyNow(obj); return; }
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Lifecycle.Deactivate(go);
                DestroyHierarchy(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is Behaviour b && b.enabled && b.awoken && c.gameObject.activeInHierarchy) Lifecycle.Disable(b);
                if (c is Behaviour b2 && b2.awoken) Messages.Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                Scheduler.Forget(c);
            }
            else
            {
                if (obj is ScriptableObject) { Messages.Send(obj, "OnDisable"); Messages.Send(obj, "OnDestroy"); }
                obj.destroyed = true;
            }
        }

        static void DestroyHierarchy(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyHierarchy(child.gameObject);
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.awoken) Messages.Send(c, "OnDestroy");
            foreach (Component c in go.components) { c.destroyed = true; Scheduler.Forget(c); }
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Asks for a scene; it is built at the end of the frame, as Unity does.</summary>
        internal static void RequestScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            pendingScene = name;
        }

        internal static bool HasScene(string name) { return sceneBuilders.ContainsKey(name); }

        /// <summary>Builds a scene now: the objects not kept on load go, then the builder runs and the
        /// new objects wake up together, once all of them exist.</summary>
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            foreach (GameObject go in Roots())
                if (!go.keptOnLoad) DestroyNow(go);
            LoadedScene = name;
            SceneLoads++;
            LoadedSceneIndex = sceneBuilders.Keys.ToList().IndexOf(name);
            Time.LevelLoaded();
            deferred = new List<Behaviour>();
            try { sceneBuilders[name](); }
            finally
            {
                List<Behaviour> woken = deferred;
                deferred = null;
                foreach (Behaviour b in woken)
                    if (!b.destroyed && !b.awoken && b.gameObject.activeInHierarchy) Lifecycle.Wake(b);
            }
            foreach (GameObject go in SceneObjects().Where(g => g.keptOnLoad))
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && go.activeInHierarchy) Messages.Send(c, "OnLevelWasLoaded", LoadedSceneIndex);
            SceneBuilt?.Invoke(name);
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b) yield return b;
        }

        static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (Behaviour b in Behaviours())
                {
                    if (b.started || !b.awoken || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                    b.started = true;
                    again = true;
                    Messages.Send(b, "Start");
                }
            }
        }

        static void RunMessage(string message)
        {
            foreach (Behaviour b in Behaviours())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && Messages.Has(b.GetType(), message))
                    Messages.Send(b, message);
        }

        /// <summary>Runs one frame of 1/60 s, scaled by Time.timeScale.</summary>
        public static void Step()
        {
            Time.Advance(1f / 60f);
            RunStarts();
            if (Time.timeScale > 0f)
            {
                RunMessage("FixedUpdate");
                Physics.Step();
            }
            RunMessage("Update");
            Scheduler.RunInvokes();
            Scheduler.RunFrame();
            RunMessage("LateUpdate");
            Scheduler.RunEndOfFrame();
            GUI.drawn.Clear();
            RunMessage("OnGUI");
            foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
            {
                if (d.Value > Time.time) continue;
                pendingDestroys.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingScene != null) LoadSceneNow(pendingScene);
            Input.EndFrame();
        }

        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Step(); }

        /// <summary>What the player does when the app goes away: pause, then quit messages.</summary>
        public static void Quit()
        {
            Focus(false);
            foreach (Behaviour b in Behaviours())
                if (b is MonoBehaviour && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnApplicationPause", true);
            foreach (Behaviour b in Behaviours())
                if (b is MonoBehaviour && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        internal static void RequestQuit() { QuitRequested = true; }

        /// <summary>The app gains (true) or loses (false) the focus: OnApplicationFocus to every active script.</summary>
        public static void Focus(bool focus)
        {
            foreach (Behaviour b in Behaviours())
                if (b is MonoBehaviour && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnApplicationFocus", focus);
        }

        /// <summary>The app goes to the background (true: focus lost, then paused) or comes back
        /// (false: resumed, then focus gained), as the home button and the return to the app do.</summary>
        public static void Background(bool background)
        {
            if (background) Focus(false);
            foreach (Behaviour b in Behaviours())
                if (b is MonoBehaviour && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnApplicationPause", background);
            if (!background) Focus(true);
        }
    }
}

// Stand-in for Unity's static services: Time (a fixed 1/60 s a frame, scaled), Application, Screen,
// SystemInfo, Debug (a line to standard output), PlayerPrefs (a file in the data folder) and the
// attributes the scripts carry. The headless Player drives them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class Time
    {
        static float scaled, unscaled, frameDelta, levelLoadTime;

        public static float timeScale { get; set; } = 1f;

        public static float deltaTime { get { return frameDelta * timeScale; } }

        public static float unscaledDeltaTime { get { return frameDelta; } }

        /// <summary>
        /// Fixed at 1/60 s and read-only in this stub, unlike Unity, where the fixed timestep
        /// defaults to 0.02 s and can be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 1f / 60f;

        public static float time { get { return scaled; } }

        public static float realtimeSinceStartup { get { return unscaled; } }

        public static float timeSinceLevelLoad { get { return scaled - levelLoadTime; } }

        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            scaled = unscaled = frameDelta = levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            frameDelta = dt;
            unscaled += dt;
            scaled += dt * timeScale;
        }

        internal static void LevelLoaded() { levelLoadTime = scaled; }
    }

    public enum RuntimePlatform { OSXEditor, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

    public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Spanish }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback logCallback;

        /// <summary>
        /// Always Android in this stub, whatever the host, where Unity reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Always English in this stub, where Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static string persistentDataPath { get { return Player.DataPath; } }

        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string loadedLevelName { get { return Player.LoadedScene; } }

        public static int loadedLevel { get { return Player.LoadedSceneIndex; } }

        public static void LoadLevel(string name) { Player.RequestScene(name); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            int loads = Player.SceneLoads;
            Player.RequestScene(name);
            return new AsyncOperation { doneWhen = () => Player.SceneLoads > loads || !Player.HasScene(name) };
        }

        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

        /// <summary>
        /// The callback always gets an empty stack trace in this stub, where Unity passes the call
        /// stack.
        /// </summary>
        internal static void RaiseLog(string message, LogType type) { logCallback?.Invoke(message, "", type); }

        /// <summary>Loads the scene at that place in the build's list (the host's scenes, in the order registered).</summary>
        public static void LoadLevel(int index)
        {
            string name = Player.SceneNames.ElementAtOrDefault(index);
            if (name == null)
            {
                Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Player.RequestScene(name);
        }

        /// <summary>Writes the screen as a PNG, superSize times its size; nothing is drawn headless, so it is black.
        /// A relative name goes into persistentDataPath, as on a phone.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = Math.Max(1, superSize);
            int w = Screen.width * scale, h = Screen.height * scale;
            Color[] pixels = new Color[w * h];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.black;
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            File.WriteAllBytes(path, ImageFiles.EncodePng(w, h, pixels));
            Debug.Log("Screenshot " + path);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes and dpi in this stub, where Unity reports the actual screen or window.
        /// </summary>
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        public static float dpi { get { return 320f; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Headless"; } }

        public static string deviceName { get { return "Headless"; } }

        public static string graphicsDeviceName { get { return "Headless"; } }

        public static string graphicsDeviceVendor { get { return "Headless"; } }

        public static int graphicsDeviceID { get { return 0; } }

        public static int graphicsDeviceVendorID { get { return 0; } }

        public static int graphicsMemorySize { get { return 1024; } }

        public static int graphicsPixelFillrate { get { return -1; } }

        public static int graphicsShaderLevel { get { return 30; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return Player.Development; } }

        static void Write(string prefix, object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text);
            Application.RaiseLog(text, type);
        }

        public static void Log(object message) { Write("", message, LogType.Log); }

        public static void LogWarning(object message) { Write("Warning: ", message, LogType.Warning); }

        /// <summary>
        /// The context object is ignored in this stub; in Unity it marks the object the message
        /// belongs to in the Editor.
        /// </summary>
        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogError(object message) { Write("Error: ", message, LogType.Error); }

        public static void LogException(Exception exception) { Write("Exception: ", exception, LogType.Exception); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Editor gizmos: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static Matrix4x4 matrix { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size) { }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }

        public static void DrawLine(Vector3 from, Vector3 to) { }

        public static void DrawSphere(Vector3 center, float radius) { }
    }

    /// <summary>Kept as lines of key, kind and value in PlayerPrefs.txt in the data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Player.DataPath, "PlayerPrefs.txt"); } }

        internal static void Reload() { values = null; }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] parts = line.Split(new[] { '\t' }, 2);
                        if (parts.Length == 2) values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
                    }
                return values;
            }
        }

        internal static void Save()
        {
            if (values == null) return;
            Directory.CreateDirectory(Player.DataPath);
            File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        /// <summary>
        /// Each Set writes the whole file at once in this stub, whereas Unity keeps changes in
        /// memory until PlayerPrefs.Save or quitting.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, "s:" + value); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

// Stand-in for Unity's WWW: file paths and file:// URLs are read at once; with no network, other URLs fail.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A request that is done as soon as it is made, so a coroutine that yields it goes on at once.
    /// A plain path or file:// URL gives the file's bytes, or, for a folder, the asset bundle it holds;
    /// a missing file gives an error. Any other URL (http, https, ...) gives the error "couldn't connect to host".
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string urlValue;
        readonly string path;
        readonly byte[] data = new byte[0];
        string errorValue;
        readonly int frame = Time.frameCount;
        bool bundleLoaded;
        AssetBundle bundle;

        public WWW(string url)
        {
            urlValue = url;
            path = LocalPath(url);
            if (path == null)
            {
                errorValue = "couldn't connect to host";
            }
            else if (File.Exists(path))
            {
                try { data = File.ReadAllBytes(path); }
                catch (Exception e) { errorValue = "Couldn't read file " + path + ": " + e.Message; }
            }
            else if (!Directory.Exists(path))
            {
                errorValue = "Couldn't open file " + path;
            }
        }

        /// <summary>A bundle request; nothing is cached headless, the version is not checked. As in Unity, a bundle that is open already gives an error.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW www = new WWW(url);
            if (www.errorValue == null && AssetBundle.IsOpen(www.path))
                www.errorValue = "Cannot load cached AssetBundle. A file of the same name is already loaded from another AssetBundle.";
            return www;
        }

        /// <summary>The file path the URL names, or null for a URL of another scheme.</summary>
        static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string rest = url.Substring("file://".Length);
                return Uri.UnescapeDataString(rest.StartsWith("localhost/", StringComparison.OrdinalIgnoreCase) ? rest.Substring("localhost".Length) : rest);
            }
            int scheme = url.IndexOf("://", StringComparison.Ordinal);
            return scheme > 0 ? null : url;
        }

        /// <summary>As in Unity, a request is never done in the frame it was made.</summary>
        public override bool keepWaiting { get { return !isDone; } }

        public string url { get { return urlValue; } }

        public bool isDone { get { return Time.frameCount > frame; } }

        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>Null when the request worked.</summary>
        public string error { get { return errorValue; } }

        public byte[] bytes { get { return data; } }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        /// <summary>A new texture each time: the image's size when the data is a PNG or JPEG, else the 8x8 blank Unity gives for bad data.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = ImageFiles.TryReadSize(data, out int w, out int h) ? new Texture2D(w, h) : new Texture2D(8, 8);
                t.name = path != null ? Path.GetFileNameWithoutExtension(path) : "";
                return t;
            }
        }

        /// <summary>The bundle the URL's folder holds, loaded on first use; null when the request failed or is no bundle.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleLoaded)
                {
                    bundleLoaded = true;
                    if (errorValue == null) bundle = AssetBundle.LoadFromFolder(path);
                }
                return bundle;
            }
        }

        public void Dispose() { }
    }
}

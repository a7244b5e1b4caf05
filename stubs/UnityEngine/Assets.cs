// Stand-in for the Unity engine's loaders: WWW (file://, file: and http(s) through HttpClient),
// AssetBundle, AssetBundleManifest, Resources and their requests.
//
// An asset bundle here is a zip file. Its entry paths are the asset names, matched case-insensitively
// by full path or by file name without extension: ".bytes"/".txt" give a TextAsset, ".prefab" a blank
// placeholder GameObject named after the file, ".png"/".jpg" a Texture2D, ".mp3"/".ogg"/".wav" an
// AudioClip. The entry "AssetBundleManifest" holds the manifest in plain text, one bundle a line:
//     bundle.name: dependency1 dependency2
// and a bundle that is one variant of several is listed on a line of its own too:
//     @variants: ui.hd ui.sd
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();
        string[] variants = new string[0];

        internal AssetBundleManifest(string text)
        {
            name = "AssetBundleManifest";
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                int colon = line.IndexOf(':');
                if (line.Length == 0 || line.StartsWith("#") || colon < 0) continue;
                string[] items = line.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (line.StartsWith("@variants")) variants = items;
                else dependencies[line.Substring(0, colon).Trim()] = items;
            }
        }
        public string[] GetAllAssetBundlesWithVariant() { return (string[])variants.Clone(); }
        /// <summary>Direct and indirect dependencies, each once.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> result = new List<string>();
            Queue<string> todo = new Queue<string>(GetDirectDependencies(assetBundleName));
            while (todo.Count > 0)
            {
                string d = todo.Dequeue();
                if (result.Contains(d) || d == assetBundleName) continue;
                result.Add(d);
                foreach (string dd in GetDirectDependencies(d)) todo.Enqueue(dd);
            }
            return result.ToArray();
        }
        public string[] GetDirectDependencies(string assetBundleName)
        {
            string[] deps;
            return dependencies.TryGetValue(assetBundleName, out deps) ? (string[])deps.Clone() : new string[0];
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<AssetBundle> open = new List<AssetBundle>();

        /// <summary>Reads a zip; null when the bytes are no zip.</summary>
        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            try
            {
                AssetBundle bundle = new AssetBundle { name = name };
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (Stream s = e.Open()) s.CopyTo(ms);
                            bundle.entries[e.FullName.Replace('\\', '/')] = ms.ToArray();
                        }
                    }
                open.Add(bundle);
                return bundle;
            }
            catch (InvalidDataException) { return null; }
        }

        public string[] GetAllAssetNames() { return entries.Keys.Select(k => k.ToLowerInvariant()).ToArray(); }

        string Match(string assetName)
        {
            if (entries.ContainsKey(assetName)) return entries.Keys.First(k => string.Equals(k, assetName, StringComparison.OrdinalIgnoreCase));
            return entries.Keys.FirstOrDefault(k => string.Equals(Path.GetFileNameWithoutExtension(k), assetName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(StripExt(k), assetName, StringComparison.OrdinalIgnoreCase));
        }
        static string StripExt(string path) { string ext = Path.GetExtension(path); return path.Substring(0, path.Length - ext.Length); }

        public Object LoadAsset(string name, Type type)
        {
            if (destroyed) return null;
            string key = Match(name);
            if (key == null) return null;
            Object o;
            if (!loaded.TryGetValue(key, out o))
            {
                o = Make(key, entries[key]);
                if (o != null) loaded[key] = o;
            }
            return o != null && (type == null || type.IsInstanceOfType(o)) ? o : null;
        }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        /// <summary>
        /// The asset is loaded during this call, unlike Unity, where LoadAssetAsync loads it in the
        /// background over later frames.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type) }; }

        /// <summary>Closes the bundle; with false, assets already taken from it stay alive.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) DestroyImmediate(o);
            loaded.Clear();
            destroyed = true;
            open.Remove(this);
        }

        internal static Object Make(string path, byte[] data)
        {
            string fileName = Path.GetFileNameWithoutExtension(path);
            if (path.Equals("AssetBundleManifest", StringComparison.OrdinalIgnoreCase))
                return new AssetBundleManifest(System.Text.Encoding.UTF8.GetString(data));
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".bytes":
                case ".txt":
                case ".json":
                case ".xml":
                    return new TextAsset(data) { name = fileName };
                case ".prefab":
                    return new GameObject(fileName) { isAsset = true };
                case ".png":
                case ".jpg":
                case ".jpeg":
                    Texture2D tex = new Texture2D(1, 1) { name = fileName };
                    return tex.LoadImage(data) ? tex : null;
                case ".mp3":
                case ".ogg":
                case ".wav":
                    // The clip holds no audio and its length stays 0, unlike Unity, where a loaded
                    // clip knows its duration.
                    return new AudioClip { name = fileName };
            }
            return null;
        }
    }

    /// <summary>
    /// Loads from a folder of files (Resources.root, by default dataPath/Resources) by path without
    /// extension, with the bundle rules above, plus prefabs the host registers.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string m_root;
        public static string root { get { return m_root ?? Path.Combine(Application.dataPath, "Resources"); } set { m_root = value; cache.Clear(); } }

        /// <summary>Registers a prefab asset under a Resources path: a GameObject outside the scene.</summary>
        public static GameObject NewPrefab(string path)
        {
            GameObject prefab = new GameObject(Path.GetFileName(path)) { isAsset = true };
            registered[path] = prefab;
            return prefab;
        }

        public static Object Load(string path)
        {
            path = path.Replace('\\', '/');
            Object o;
            if (registered.TryGetValue(path, out o) || cache.TryGetValue(path, out o)) return o;
            string full = Path.Combine(root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(full), StringComparison.OrdinalIgnoreCase));
            if (file == null) return null;
            o = AssetBundle.Make(file, File.ReadAllBytes(file));
            if (o != null) cache[path] = o;
            return o;
        }
        /// <summary>
        /// Loads at once, as Load does, unlike Unity, which loads a resource in the background over
        /// later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        /// <summary>
        /// Frees nothing: the cache and the registered prefabs keep every asset, unlike Unity,
        /// which unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>
    /// A download. file:// and file: URLs are read at once; http(s) runs on HttpClient and is done
    /// when the response has arrived. error is null on success.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> request;
        byte[] m_bytes;
        string m_error;
        AssetBundle m_bundle;
        Texture2D m_texture;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            string path = LocalPath(url);
            if (path != null)
            {
                try { m_bytes = File.ReadAllBytes(path); }
                catch (Exception e) { m_error = "Couldn't open file " + path + ": " + e.Message; }
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                request = Fetch(url);
            }
            else m_error = "unsupported URL " + url;
        }

        static async Task<byte[]> Fetch(string url)
        {
            using (HttpResponseMessage r = await http.GetAsync(url).ConfigureAwait(false))
            {
                if (!r.IsSuccessStatusCode) throw new HttpRequestException((int)r.StatusCode + " " + r.ReasonPhrase);
                return await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
        }

        /// <summary>The file path of a file://, file: or jar:file:// URL; null for other schemes.</summary>
        static string LocalPath(string url)
        {
            string u = url.StartsWith("jar:") ? url.Substring(4) : url;
            if (u.StartsWith("file://")) u = u.Substring(7);
            else if (u.StartsWith("file:")) u = u.Substring(5);
            else return null;
            return Uri.UnescapeDataString(u.Replace("!/", "/"));
        }

        void Settle()
        {
            if (request == null || !request.IsCompleted || m_bytes != null || m_error != null) return;
            if (request.IsCompletedSuccessfully) m_bytes = request.Result;
            else m_error = request.Exception?.GetBaseException().Message ?? "request failed";
        }

        public bool isDone { get { Settle(); return request == null || request.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { Settle(); return m_error; } }
        public byte[] bytes { get { Settle(); return m_bytes; } }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                if (m_texture == null && bytes != null)
                {
                    // When the bytes are no image, LoadImage fails and this 8x8 texture keeps its
                    // blank pixels, unlike Unity, which gives a small question-mark image.
                    m_texture = new Texture2D(8, 8);
                    m_texture.LoadImage(bytes);
                }
                return m_texture;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_bundle == null && bytes != null) m_bundle = AssetBundle.FromBytes(bytes, Path.GetFileName(url));
                return m_bundle;
            }
        }

        /// <summary>
        /// Any downloaded bytes give an empty clip: nothing is decoded and length stays 0, unlike
        /// Unity, which decodes the audio.
        /// </summary>
        public AudioClip GetAudioClip() { return bytes == null ? null : new AudioClip { name = Path.GetFileNameWithoutExtension(url) }; }

        /// <summary>Escapes a string for a URL, spaces as "+".</summary>
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

        /// <summary>
        /// Does nothing, so an http request still in flight runs on, unlike Unity, where Dispose
        /// aborts a download in progress.
        /// </summary>
        public void Dispose() { }
    }
}

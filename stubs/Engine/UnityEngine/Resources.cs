// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset (Unity engine): assets read from the
// Resources/ folder beside the program: path.json = layout (GameObject prefab), .png/.jpg = Texture2D,
// .txt/.bytes = TextAsset. Loaded assets are cached, so two loads give the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        internal static Object Load(string path, Type type)
        {
            string basePath = Path.Combine(Root, path);
            return AssetLoader.Load(ext =>
            {
                string file = basePath + ext;
                return File.Exists(file) ? File.ReadAllBytes(file) : null;
            }, path, type, "Resources/" + path, s_Cache, path);
        }

        /// <summary>
        /// In this stub the asset is only dropped from the cache, so the object stays usable and
        /// the next Load builds a new one; Unity instead unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var kv in new List<KeyValuePair<string, Object>>(s_Cache))
                if (ReferenceEquals(kv.Value, assetToUnload)) s_Cache.Remove(kv.Key);
        }

        /// <summary>
        /// Nothing is unloaded here; the method only returns a new AsyncOperation, whereas Unity
        /// frees the loaded assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes;
            this.name = name;
        }

        public byte[] bytes { get { return m_Bytes; } }

        public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }

        public override string ToString()
        {
            return text;
        }
    }

    // Turns stored files (by extension) into assets for Resources and AssetBundle.
    internal static class AssetLoader
    {
        static readonly string[] ImageExts = { ".png", ".jpg", ".jpeg" };
        static readonly string[] TextExts = { ".txt", ".bytes", ".json" };

        internal static Object Load(Func<string, byte[]> read, string assetPath, Type want, string source,
            Dictionary<string, Object> cache, string cacheKey)
        {
            string assetName = Path.GetFileName(assetPath);
            bool wantsObject = want == typeof(Object);
            if (wantsObject || want == typeof(GameObject) || typeof(Component).IsAssignableFrom(want))
            {
                var go = Cached(cache, cacheKey + "|layout", () =>
                {
                    var bytes = read(".json");
                    return bytes == null ? null : Layout.Load(new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'), source + ".json", assetName);
                }) as GameObject;
                if ((object)go != null)
                {
                    if (wantsObject || want == typeof(GameObject)) return go;
                    return go.GetComponent(want);
                }
                if (!wantsObject) return null;
            }
            if (wantsObject || want.IsAssignableFrom(typeof(Texture2D)))
            {
                var tex = Cached(cache, cacheKey + "|image", () =>
                {
                    foreach (var ext in ImageExts)
                    {
                        var bytes = read(ext);
                        if (bytes == null) continue;
                        var t = new Texture2D(2, 2);
                        t.LoadImage(bytes);
                        t.name = assetName;
                        return t;
                    }
                    return null;
                });
                if ((object)tex != null) return tex;
                if (!wantsObject) return null;
            }
            if (wantsObject || want == typeof(TextAsset))
            {
                return Cached(cache, cacheKey + "|text", () =>
                {
                    foreach (var ext in TextExts)
                    {
                        var bytes = read(ext);
                        if (bytes != null) return new TextAsset(bytes, assetName);
                    }
                    return null;
                });
            }
            return null;
        }

        static Object Cached(Dictionary<string, Object> cache, string key, Func<Object> make)
        {
            Object o;
            if (cache.TryGetValue(key, out o) && Object.IsAlive(o)) return o;
            o = make();
            if ((object)o != null) cache[key] = o;
            else cache.Remove(key);
            return o;
        }
    }
}

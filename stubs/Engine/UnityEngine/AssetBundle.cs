// Stand-in for UnityEngine.AssetBundle (Unity engine). Stand-in format: a zip archive whose entries are assets
// by name: name.json (layout, a GameObject prefab), name.png/.jpg (Texture2D), name.bytes/.txt (TextAsset).
// LoadAsset matches names case-insensitively, without folder or extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        // lower-case asset name -> (extension -> bytes)
        readonly Dictionary<string, Dictionary<string, byte[]>> m_Entries = new Dictionary<string, Dictionary<string, byte[]>>();
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        AssetBundle()
        {
        }

        /// <summary>
        /// This stub reads only zip archives. A bundle file built by Unity is not a zip, so here it
        /// gives null with a logged error, while Unity would load it.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null) return null;
            var bundle = new AssetBundle();
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                {
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        string key = Path.GetFileNameWithoutExtension(e.Name).ToLowerInvariant();
                        string ext = Path.GetExtension(e.Name).ToLowerInvariant();
                        var ms = new MemoryStream();
                        using (var s = e.Open()) s.CopyTo(ms);
                        Dictionary<string, byte[]> byExt;
                        if (!bundle.m_Entries.TryGetValue(key, out byExt)) bundle.m_Entries[key] = byExt = new Dictionary<string, byte[]>();
                        byExt[ext] = ms.ToArray();
                    }
                }
            }
            catch (InvalidDataException e)
            {
                Debug.LogError("AssetBundle.LoadFromMemory: not a bundle (" + e.Message + ")");
                return null;
            }
            return bundle;
        }

        public Object LoadAsset(string name)
        {
            return Load(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return Load(name, typeof(T)) as T;
        }

        Object Load(string name, Type type)
        {
            if (m_Destroyed) throw new InvalidOperationException("AssetBundle was unloaded");
            string key = Path.GetFileNameWithoutExtension(name ?? "").ToLowerInvariant();
            Dictionary<string, byte[]> byExt;
            if (!m_Entries.TryGetValue(key, out byExt)) return null;
            return AssetLoader.Load(ext =>
            {
                byte[] b;
                return byExt.TryGetValue(ext, out b) ? b : null;
            }, key, type, "bundle:" + key, m_Loaded, key);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var o in m_Loaded.Values) PlayerLoop.DestroyNow(o);
            m_Loaded.Clear();
            m_Entries.Clear();
            m_Destroyed = true;
        }
    }
}

// Stand-in for the app's backend: what clients change (scene use counts, uploaded panoramas), in memory and in the state folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Server
{
    /// <summary>
    /// State folder layout: statistics.json {"company": {"scene": uses}};
    /// panorama/&lt;company_scene_user&gt;/ with item.json and thumbnail, front, back, left, right, up, down .jpg.
    /// </summary>
    public class StateStore
    {
        public static readonly string[] ImageNames = { "thumbnail", "front", "back", "left", "right", "up", "down" };

        readonly object _lock = new object();
        readonly string _statsFile;
        readonly string _panoDir;
        readonly JsonObject _stats;
        readonly Dictionary<string, JsonObject> _panoramas = new Dictionary<string, JsonObject>();

        public StateStore(string stateDir)
        {
            Directory.CreateDirectory(stateDir);
            _statsFile = Path.Combine(stateDir, "statistics.json");
            _panoDir = Path.Combine(stateDir, "panorama");
            Directory.CreateDirectory(_panoDir);
            _stats = File.Exists(_statsFile) ? JsonNode.Parse(File.ReadAllText(_statsFile)).AsObject() : new JsonObject();
            foreach (var dir in Directory.GetDirectories(_panoDir))
            {
                string itemFile = Path.Combine(dir, "item.json");
                if (File.Exists(itemFile))
                    _panoramas[Path.GetFileName(dir)] = JsonNode.Parse(File.ReadAllText(itemFile)).AsObject();
            }
        }

        public long Uses(string company, string sceneId)
        {
            lock (_lock)
            {
                var n = _stats[company]?[sceneId];
                return n == null ? 0 : (long)n;
            }
        }

        /// <summary>Counts one use and returns the uses counted so far.</summary>
        public long CountUse(string company, string sceneId)
        {
            lock (_lock)
            {
                if (_stats[company] == null) _stats[company] = new JsonObject();
                long n = Uses(company, sceneId) + 1;
                _stats[company][sceneId] = n;
                File.WriteAllText(_statsFile, _stats.ToJsonString());
                return n;
            }
        }

        /// <summary>Stores (or replaces) the panorama of one device for one scene; returns the stored item.</summary>
        public JsonObject AddPanorama(string company, string sceneId, string userId, string name, string productIds, Dictionary<string, byte[]> images)
        {
            string key = Key(company, sceneId, userId);
            string dir = Path.Combine(_panoDir, key);
            var item = new JsonObject
            {
                ["scene_id"] = sceneId,
                ["company_id"] = company,
                ["user_id"] = userId,
                ["product_ids"] = productIds,
                ["name"] = name,
                ["clicks_number"] = "0",
                ["dir"] = key,
                ["create_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
            };
            lock (_lock)
            {
                Directory.CreateDirectory(dir);
                foreach (var kv in images) File.WriteAllBytes(Path.Combine(dir, kv.Key + ".jpg"), kv.Value);
                File.WriteAllText(Path.Combine(dir, "item.json"), item.ToJsonString());
                _panoramas[key] = item;
            }
            return item;
        }

        public JsonObject GetPanorama(string company, string sceneId, string userId)
        {
            lock (_lock)
            {
                return _panoramas.TryGetValue(Key(company, sceneId, userId), out var item) ? item : null;
            }
        }

        /// <summary>The folder of a stored panorama by its key, or null.</summary>
        public string PanoramaDir(string key)
        {
            lock (_lock)
            {
                return _panoramas.ContainsKey(key) ? Path.Combine(_panoDir, key) : null;
            }
        }

        static string Key(string company, string sceneId, string userId)
        {
            return Safe(company) + "_" + Safe(sceneId) + "_" + Safe(userId);
        }

        static string Safe(string s)
        {
            return Regex.Replace(s ?? "", "[^A-Za-z0-9-]", "-");
        }
    }
}

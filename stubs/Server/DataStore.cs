// Stand-in for the app's backend: the catalogue, read from the JSON files in data/ ("{host}" becomes the request's scheme://host:port).
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// data/&lt;name&gt;.json holds a list (global catalogues) or an object keyed by company id (company-scoped ones).
    /// </summary>
    public class DataStore
    {
        readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public DataStore(string dataDir)
        {
            foreach (var file in Directory.GetFiles(dataDir, "*.json"))
                _texts[Path.GetFileNameWithoutExtension(file)] = File.ReadAllText(file);
        }

        /// <summary>A fresh copy of a global catalogue with absolute URLs on <paramref name="host"/>.</summary>
        public JsonNode Global(string name, string host)
        {
            return JsonNode.Parse(_texts[name].Replace("{host}", host));
        }

        /// <summary>A fresh copy of one company's part of a catalogue; an empty list for a company without data.</summary>
        public JsonNode ForCompany(string name, string company, string host)
        {
            var all = Global(name, host).AsObject();
            var part = all[company];
            if (part == null) return new JsonArray();
            all.Remove(company);
            return part;
        }

        /// <summary>The data entry of a room scene of the company, or null.</summary>
        public JsonObject FindScene(string company, string sceneId)
        {
            foreach (var item in ForCompany("room_scene", company, "").AsArray())
                if ((string)item["id"] == sceneId) return item.AsObject();
            return null;
        }
    }
}

// Stand-in for the app's file host: builds "encrypted" asset bundles (stand-in format: zip of assets by name) from readable folders.
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Server
{
    /// <summary>
    /// /files/&lt;dir&gt;/&lt;code&gt;.&lt;ext&gt; for a folder data/bundles/&lt;dir&gt;/&lt;code&gt;/ is an outer zip with one entry
    /// "&lt;code&gt;.bytes" (the TextAsset the client decrypts; no encryption here) holding an inner zip of the folder's files
    /// (e.g. &lt;code&gt;.png for a paving mask, &lt;code&gt;.json for a room layout).
    /// </summary>
    public static class Bundles
    {
        /// <summary>The bundle bytes for a request path "dir/file.ext", or null when there is no source folder.</summary>
        public static byte[] Build(string bundlesDir, string path)
        {
            string dirName = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(dirName) || dirName.Contains("..")) return null;
            string parent = Path.Combine(bundlesDir, dirName);
            if (!Directory.Exists(parent)) return null;
            string code = Path.GetFileNameWithoutExtension(path);
            string source = Directory.GetDirectories(parent)
                .FirstOrDefault(d => string.Equals(Path.GetFileName(d), code, System.StringComparison.OrdinalIgnoreCase));
            if (source == null) return null;

            code = Path.GetFileName(source);
            byte[] inner = Zip(Directory.GetFiles(source).OrderBy(f => f).Select(f => (Path.GetFileName(f), File.ReadAllBytes(f))).ToArray());
            return Zip(new[] { (code + ".bytes", inner) });
        }

        static byte[] Zip((string name, byte[] bytes)[] entries)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (var (name, bytes) in entries)
                {
                    using var s = zip.CreateEntry(name).Open();
                    s.Write(bytes, 0, bytes.Length);
                }
            }
            return ms.ToArray();
        }
    }
}

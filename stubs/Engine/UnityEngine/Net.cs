// Stand-in for UnityEngine.WWW, WWWForm and Ping (Unity engine): real HTTP GET/POST and file:// reads on the thread pool, a real ICMP ping; only loopback addresses are ever contacted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A request begins in the constructor. A malformed URL, a scheme other than http or https, or
    /// a host that is not localhost or an IPv4 loopback address (so ::1 is refused too) ends at
    /// once with error set and isDone already true, where Unity would try the host. Any other
    /// request runs as a pool task that PlayerLoop counts as pending I/O, and isDone turns true
    /// only after bytes and error are stored. A localhost host is sent to 127.0.0.1.
    /// </summary>
    public class WWW
    {
        private static readonly HttpClient s_Client = new HttpClient();

        private volatile bool m_Done;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private AssetBundle m_Bundle;
        private readonly string m_Url;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            m_Url = url;
            Start(form);
        }

        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// This jumps straight from 0 to 1 on completion, whereas Unity's WWW reports intermediate
        /// download progress in between.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        // Null on success; the HTTP status ("404 Not Found") or the failure's message otherwise.
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        // A new texture from the downloaded bytes on each call, as Unity.
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Done && m_Error == null) m_Bundle = AssetBundle.LoadFromMemory(m_Bytes);
                return m_Bundle;
            }
        }

        private void Start(WWWForm form)
        {
            if (m_Url != null && m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = LocalPath(m_Url);
                Run(() => Task.FromResult(File.ReadAllBytes(path)));
                return;
            }

            Uri uri;
            if (!Uri.TryCreate(m_Url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                Fail("Malformed URL: " + m_Url);
                return;
            }
            if (!IsLoopback(uri.Host))
            {
                Fail("Refused: only loopback hosts (127.0.0.0/8, localhost) may be contacted: " + uri.Host);
                return;
            }
            if (uri.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
            {
                UriBuilder b = new UriBuilder(uri);
                b.Host = "127.0.0.1";
                uri = b.Uri;
            }

            Run(async () =>
            {
                HttpResponseMessage response;
                if (form == null)
                {
                    response = await s_Client.GetAsync(uri);
                }
                else
                {
                    ByteArrayContent content = new ByteArrayContent(form.data);
                    foreach (KeyValuePair<string, string> h in form.headers)
                        content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    response = await s_Client.PostAsync(uri, content);
                }
                using (response)
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        m_Bytes = body;
                        throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
                    }
                    return body;
                }
            });
        }

        private void Run(Func<Task<byte[]>> work)
        {
            PlayerLoop.BeginIO();
            Task.Run(async () =>
            {
                try
                {
                    m_Bytes = await work();
                    m_Error = null;
                }
                catch (Exception e)
                {
                    m_Error = e.Message;
                }
                finally
                {
                    m_Done = true;
                    PlayerLoop.EndIO();
                }
            });
        }

        private void Fail(string message)
        {
            m_Error = message;
            m_Done = true;
        }

        // "file://" plus a path; Unity apps on desktop add one more "/" before absolute paths.
        private static string LocalPath(string url)
        {
            string path = url.Substring("file://".Length);
            while (path.StartsWith("//")) path = path.Substring(1);
            if (path.Length >= 3 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            return path;
        }

        private static bool IsLoopback(string host)
        {
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
            IPAddress ip;
            return IPAddress.TryParse(host, out ip) && ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && IPAddress.IsLoopback(ip);
        }
    }

    public sealed class WWWForm
    {
        private readonly StringBuilder m_Body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_Body.Length > 0) m_Body.Append('&');
            m_Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        // The urlencoded body.
        public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }
    }

    // Completes only for a loopback IP literal that answers; any other text or address never completes and sends nothing.
    public sealed class Ping
    {
        private volatile bool m_Done;
        private int m_Time = -1;

        public Ping(string address)
        {
            IPAddress addr;
            if (address == null || !IPAddress.TryParse(address, out addr) || !IPAddress.IsLoopback(addr)) return;
            // Only a ping that is really sent counts as pending I/O, so frames wait for its answer.
            PlayerLoop.BeginIO();
            Task.Run(() =>
            {
                try
                {
                    using (System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping())
                    {
                        System.Net.NetworkInformation.PingReply reply = p.Send(addr, 5000);
                        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                        {
                            m_Time = (int)reply.RoundtripTime;
                            m_Done = true;
                        }
                    }
                }
                catch (Exception)
                {
                }
                PlayerLoop.EndIO();
            });
        }

        public bool isDone { get { return m_Done; } }
        public int time { get { return m_Time; } }

        /// <summary>
        /// This does nothing in this stub, while Unity's DestroyPing releases the ping's native
        /// resources.
        /// </summary>
        public void DestroyPing() { }
    }
}

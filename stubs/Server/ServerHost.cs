// Stand-in for the app's backend and file host: sets up Kestrel on 127.0.0.1 and maps every endpoint the client calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Server
{
    /// <summary>
    /// Starts the backend stand-in in-process. Stop it with app.StopAsync() / DisposeAsync().
    /// </summary>
    public static class ServerHost
    {
        /// <summary>Endpoint keys of the client's InterfacesItemModel, served as /api/&lt;key&gt;.</summary>
        public static readonly string[] InterfaceKeys =
        {
            "room_scene", "style_type", "paving_category", "panorama_add", "panorama", "is_use_panorama",
            "goods_class", "room_reflection_type", "paving_type", "product_type", "goods_common", "room_type",
            "offcial_resource_dir", "statistics_scene",
        };

        const long MaxBody = 100L * 1024 * 1024;

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        /// <summary>
        /// Binds to 127.0.0.1 on the port of <paramref name="url"/> (0 = a free port; read it back from app.Urls),
        /// keeps state in <paramref name="stateDir"/>, reads sample data from <paramref name="dataDir"/>
        /// (default: data/ beside the program). Returns once the server is listening.
        /// </summary>
        public static WebApplication Start(string url, string stateDir, string dataDir = null)
        {
            int port = new Uri(url).Port;
            dataDir = Path.GetFullPath(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
            var data = new DataStore(dataDir);
            var state = new StateStore(Path.GetFullPath(stateDir));

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = Array.Empty<string>(),
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            // Kestrel's default request body limit is about 30 MB, and FormOptions caps a single
            // form value at 4 MiB by default. These limits are raised to 100 MiB so that base64
            // images sent as form fields (as panorama_add expects) fit. MultipartBodyLengthLimit
            // defaults to 128 MiB, so setting it here lowers it to the same 100 MiB.
            builder.WebHost.ConfigureKestrel(o => o.Limits.MaxRequestBodySize = MaxBody);
            builder.Services.Configure<FormOptions>(o =>
            {
                o.ValueLengthLimit = (int)MaxBody;
                o.MultipartBodyLengthLimit = MaxBody;
            });

            var app = builder.Build();

            app.Map("/interfaces", ctx => Interfaces(ctx));
            app.Map("/api/interfaces", ctx => Interfaces(ctx));

            foreach (var name in new[] { "paving_type", "product_type", "style_type", "room_type" })
                app.Map("/api/" + name, ctx => Reply(ctx, 200, "ok", data.Global(name, Host(ctx))));
            foreach (var name in new[] { "goods_class", "goods_common", "paving_category" })
                MapForCompany(app, name, (ctx, p, company) => Reply(ctx, 200, "ok", data.ForCompany(name, company, Host(ctx))));
            app.Map("/api/offcial_resource_dir", ctx =>
            {
                string h = Host(ctx);
                var body = new JsonObject
                {
                    ["paving_thumbnail"] = h + "/files/paving_thumbnail/",
                    ["paving_mask"] = h + "/files/paving_mask/",
                    ["scene_image"] = h + "/files/scene_image/",
                    ["scene_asset"] = h + "/files/scene_asset/",
                    ["platform"] = "android",
                };
                return Reply(ctx, 200, "ok", body);
            });

            MapForCompany(app, "room_scene", async (ctx, p, company) =>
            {
                var list = data.ForCompany("room_scene", company, Host(ctx)).AsArray();
                foreach (var item in list)
                {
                    string id = (string)item["id"];
                    item["use_num"] = (long.Parse((string)item["use_num"]) + state.Uses(company, id)).ToString();
                }
                await Reply(ctx, 200, "ok", list);
            });

            MapForCompany(app, "statistics_scene", async (ctx, p, company) =>
            {
                string scene = Get(p, "scene_id");
                var item = data.FindScene(company, scene);
                if (item == null) { await Reply(ctx, 404, "unknown scene: " + scene, null); return; }
                long uses = state.CountUse(company, scene);
                long total = long.Parse((string)item["use_num"]) + uses;
                await Reply(ctx, 200, "ok", new JsonObject { ["scene_id"] = scene, ["use_num"] = total.ToString() });
            });

            MapForCompany(app, "panorama_add", async (ctx, p, company) =>
            {
                string scene = Get(p, "scene_id");
                if (data.FindScene(company, scene) == null) { await Reply(ctx, 404, "unknown scene: " + scene, null); return; }
                var images = new Dictionary<string, byte[]>();
                foreach (var face in StateStore.ImageNames)
                {
                    byte[] bytes = DecodeImage(Get(p, face));
                    if (bytes == null) { await Reply(ctx, 400, "image required: " + face, null); return; }
                    images[face] = bytes;
                }
                var item = state.AddPanorama(company, scene, Get(p, "user_id"), Get(p, "name"),
                    ProductIds(Get(p, "product_ids")), images);
                await Reply(ctx, 200, "ok", PanoramaBody(item, Host(ctx)));
            });

            MapForCompany(app, "panorama", async (ctx, p, company) =>
            {
                var item = state.GetPanorama(company, Get(p, "scene_id"), Get(p, "user_id"));
                await Reply(ctx, 200, "ok", item == null ? null : PanoramaBody(item, Host(ctx)));
            });

            MapForCompany(app, "is_use_panorama", async (ctx, p, company) =>
            {
                bool used = state.GetPanorama(company, Get(p, "scene_id"), Get(p, "user_id")) != null;
                await Reply(ctx, 200, "ok", new JsonObject { ["result"] = used });
            });

            // The share page of a panorama: a plain list of the six faces, and the stored images themselves.
            app.Map("/pano/{key}/{file?}", async (HttpContext ctx, string key, string file) =>
            {
                string dir = state.PanoramaDir(key);
                if (dir == null) { await Reply(ctx, 404, "not found: " + ctx.Request.Path, null); return; }
                if (string.IsNullOrEmpty(file))
                {
                    var html = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>全景</title></head><body>\n");
                    foreach (var face in new[] { "front", "back", "left", "right", "up", "down" })
                        html.Append("<figure><img src=\"" + face + ".jpg\" width=\"256\"><figcaption>" + face + "</figcaption></figure>\n");
                    html.Append("</body></html>\n");
                    await WriteBytes(ctx, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html.ToString()));
                    return;
                }
                string path = Path.Combine(dir, Path.GetFileName(file));
                if (!File.Exists(path)) { await Reply(ctx, 404, "not found: " + ctx.Request.Path, null); return; }
                await WriteBytes(ctx, 200, "image/jpeg", File.ReadAllBytes(path));
            });

            var types = new FileExtensionContentTypeProvider();
            app.Map("/files/{**path}", async (HttpContext ctx, string path) =>
            {
                string full = Path.GetFullPath(Path.Combine(dataDir, "files", path ?? ""));
                if (full.StartsWith(dataDir + Path.DirectorySeparatorChar) && File.Exists(full))
                {
                    if (!types.TryGetContentType(full, out string type)) type = "application/octet-stream";
                    await WriteBytes(ctx, 200, type, File.ReadAllBytes(full));
                    return;
                }
                byte[] bundle = Bundles.Build(Path.Combine(dataDir, "bundles"), path ?? "");
                if (bundle != null) { await WriteBytes(ctx, 200, "application/octet-stream", bundle); return; }
                await Reply(ctx, 404, "not found: " + ctx.Request.Path, null);
            });

            app.MapFallback(ctx => Reply(ctx, 404, "not found: " + ctx.Request.Path, null));

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        // An endpoint that needs company_id: without one it answers 400.
        static void MapForCompany(WebApplication app, string name, Func<HttpContext, Dictionary<string, string>, string, Task> handle)
        {
            app.Map("/api/" + name, async ctx =>
            {
                var p = await ReadParams(ctx.Request);
                string company = Get(p, "company_id");
                if (company == "") { await Reply(ctx, 400, "company_id required", null); return; }
                await handle(ctx, p, company);
            });
        }

        static Task Interfaces(HttpContext ctx)
        {
            string h = Host(ctx);
            var body = new JsonObject();
            foreach (var key in InterfaceKeys) body[key] = h + "/api/" + key;
            return Reply(ctx, 200, "ok", body);
        }

        static JsonObject PanoramaBody(JsonObject stored, string host)
        {
            var body = (JsonObject)stored.DeepClone();
            string key = (string)body["dir"];
            body["dir"] = "pano/" + key + "/";
            body["url"] = host + "/pano/" + key + "/";
            body["thumbnail_url"] = host + "/pano/" + key + "/thumbnail.jpg";
            return body;
        }

        /// <summary>"[{"product_id":"12","type_id":"3"}]" → "12"; anything that is not such a list is kept as sent.</summary>
        static string ProductIds(string sent)
        {
            try
            {
                var list = JsonNode.Parse(sent) as JsonArray;
                if (list == null) return sent;
                return string.Join(",", list.Select(x => (string)x["product_id"]).Distinct());
            }
            catch (JsonException)
            {
                return sent;
            }
        }

        /// <summary>"data:image/jpeg;base64,...": drops up to the first comma and decodes; null when empty or not base64.</summary>
        static byte[] DecodeImage(string text)
        {
            if (text == "") return null;
            int comma = text.IndexOf(',');
            string b64 = (comma >= 0 ? text.Substring(comma + 1) : text).Replace(' ', '+').Trim();
            try { return Convert.FromBase64String(b64); }
            catch (FormatException) { return null; }
        }

        static string Host(HttpContext ctx)
        {
            return ctx.Request.Scheme + "://" + ctx.Request.Host.Value;
        }

        /// <summary>Query string plus urlencoded or multipart form fields (the form wins).</summary>
        static async Task<Dictionary<string, string>> ReadParams(HttpRequest req)
        {
            var p = new Dictionary<string, string>();
            foreach (var kv in req.Query) p[kv.Key] = kv.Value.ToString();
            if (req.HasFormContentType)
            {
                var form = await req.ReadFormAsync();
                foreach (var kv in form) p[kv.Key] = kv.Value.ToString();
            }
            return p;
        }

        static string Get(Dictionary<string, string> p, string key)
        {
            return p.TryGetValue(key, out string v) && v != null ? v : "";
        }

        static Task Reply(HttpContext ctx, int status, string message, JsonNode body)
        {
            var envelope = new JsonObject { ["respMessage"] = message, ["body"] = body };
            return WriteBytes(ctx, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(envelope.ToJsonString(JsonOptions)));
        }

        static async Task WriteBytes(HttpContext ctx, int status, string type, byte[] bytes)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength = bytes.Length;
            await ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
        }
    }
}

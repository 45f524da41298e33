// Stand-in server for the DLC lookup, DLC content, leaderboard and support-ticket services.
// One small HTTP server on 127.0.0.1 that answers from its settings, serves the content folder
// (a bundle folder goes out as a zip of that folder), ranks posted scores and stores tickets.
using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StubServer
{
    public class Settings
    {
        public int Port = 8642;
        public string ContentDir;
        public int DlcVersion = 1;
        public string DlcUrl;                 // default: http://127.0.0.1:PORT/
        public string MinClientVersion = "0.0";

        public static Settings Parse(string[] args)
        {
            var s = new Settings();
            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i];
                string Value() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(name + " needs a value");
                switch (name)
                {
                    case "--port": s.Port = int.Parse(Value()); break;
                    case "--content": s.ContentDir = Path.GetFullPath(Value()); break;
                    case "--dlc-version": s.DlcVersion = int.Parse(Value()); break;
                    case "--dlc-url": s.DlcUrl = Value(); break;
                    case "--min-client-version": s.MinClientVersion = Value(); break;
                    default: throw new ArgumentException("unknown option " + name);
                }
            }
            if (s.Port < 1 || s.Port > 65535) throw new ArgumentException("--port must be 1..65535");
            if (s.ContentDir != null && !Directory.Exists(s.ContentDir))
                throw new ArgumentException("--content folder not found: " + s.ContentDir);
            if (!Version.TryParse(s.MinClientVersion, out _))
                throw new ArgumentException("--min-client-version is not a version: " + s.MinClientVersion);
            s.DlcUrl ??= "http://127.0.0.1:" + s.Port + "/";
            return s;
        }
    }

    public static class Program
    {
        public static readonly JsonSerializerOptions Compact = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        public static readonly JsonSerializerOptions Indented = new JsonSerializerOptions(Compact) { WriteIndented = true };
        static Settings settings;
        static Leaderboard leaderboard;
        static Tickets tickets;

        public static int Main(string[] args)
        {
            try { settings = Settings.Parse(args); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }
            if (!settings.DlcUrl.EndsWith("/"))
                Console.Error.WriteLine("warning: the client appends bundle names straight to --dlc-url; it should end with '/'");

            string prefix = "http://127.0.0.1:" + settings.Port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            try { listener.Start(); }
            catch (HttpListenerException e) { Console.Error.WriteLine("cannot listen on " + prefix + ": " + e.Message); return 1; }
            leaderboard = new Leaderboard();
            tickets = new Tickets();

            // Ctrl+C and the end of standard input both stop the server.
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; listener.Close(); };
            new Thread(() =>
            {
                try { while (Console.In.ReadLine() != null) { } } catch (Exception) { }
                listener.Close();
            }) { IsBackground = true }.Start();

            Console.WriteLine("listening on " + prefix);
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { break; }
                Serve(context);
            }
            tickets.Cleanup();
            Console.WriteLine("stopped");
            return 0;
        }

        record Reply(int Status, string Type, byte[] Body);

        static Reply Json(int status, JsonNode node) =>
            new Reply(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(node.ToJsonString(Compact)));

        static Reply Error(int status, string message) => Json(status, new JsonObject { ["error"] = message });

        static void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            Reply reply;
            try { reply = Route(request); }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException)
            {
                reply = Error(400, e.Message);
            }
            catch (Exception e)
            {
                reply = Error(500, e.GetType().Name + ": " + e.Message);
            }
            Console.WriteLine("{0} {1} -> {2} {3} ({4} bytes)", request.HttpMethod, request.Url.PathAndQuery,
                reply.Status, reply.Type, reply.Body.Length);
            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.Type;
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception e) { Console.WriteLine("  reply not sent: " + e.Message); }
        }

        static Reply Route(HttpListenerRequest request)
        {
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            string method = request.HttpMethod;

            if (path == "/DlcLookup")
                return method == "GET" ? Lookup(request.QueryString) : Error(405, "use GET");
            if (path == "/dev/db" || path == "/production/db")
            {
                if (method != "POST") return Error(405, "use POST");
                string env = path.Split('/')[1];
                return Json(200, leaderboard.Batch(env, Encoding.UTF8.GetString(ReadBody(request))));
            }
            if (path == "/dev/csr_email")
            {
                if (method != "POST") return Error(405, "use POST");
                var stored = tickets.Accept(request, path, ReadBody(request));
                Console.WriteLine("  ticket {0} stored in {1}", stored["id"], tickets.FolderOf((int)stored["id"]));
                return Json(200, new JsonObject { ["status"] = "ok", ["ticket_id"] = (int)stored["id"] });
            }
            if (method != "GET") return Error(405, "only GET is served here");
            if (path.StartsWith("/tickets/"))
            {
                string[] parts = path.Substring("/tickets/".Length).Split('/');
                if (!int.TryParse(parts[0], out int id)) return Error(404, "no such ticket");
                if (parts.Length == 1)
                {
                    string file = Path.Combine(tickets.FolderOf(id), "ticket.json");
                    return File.Exists(file) ? new Reply(200, "application/json; charset=utf-8", File.ReadAllBytes(file))
                                             : Error(404, "no such ticket");
                }
                if (parts.Length == 3 && parts[1] == "files" && parts[2].Length > 0 && !parts[2].Contains(".."))
                {
                    string file = Path.Combine(tickets.FolderOf(id), "files", parts[2]);
                    if (File.Exists(file)) return new Reply(200, "application/octet-stream", File.ReadAllBytes(file));
                }
                return Error(404, "not found");
            }
            return Content(path);
        }

        static byte[] ReadBody(HttpListenerRequest request)
        {
            using var memory = new MemoryStream();
            request.InputStream.CopyTo(memory);
            return memory.ToArray();
        }

        // Pads missing parts with 0, so "1.2" and "1.2.0" compare equal (System.Version alone
        // ranks "1.2" below "1.2.0").
        static Version Full(Version v) => new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));

        static Reply Lookup(NameValueCollection query)
        {
            string gameId = query["game_id"], platform = query["platform"], clientVersion = query["client_version"];
            if (string.IsNullOrEmpty(gameId) || string.IsNullOrEmpty(platform) || string.IsNullOrEmpty(clientVersion))
                return Error(400, "game_id, platform and client_version are required");
            if (!Version.TryParse(clientVersion, out Version client))
                return Error(400, "client_version is not a version: " + clientVersion);

            var newest = new JsonObject
            {
                ["dlc_version"] = settings.DlcVersion,
                ["dlc_url"] = settings.DlcUrl,
                ["min_client_version"] = settings.MinClientVersion,
            };
            var root = new JsonObject { ["newest_dlc"] = newest };
            if (Full(client) >= Full(Version.Parse(settings.MinClientVersion)))
                root["newest_supported_dlc"] = newest.DeepClone();
            return Json(200, root);
        }

        // A folder under the content dir goes out as a zip of its files (names relative to the
        // folder, forward slashes, sorted); a file goes out as it is.
        static Reply Content(string path)
        {
            if (settings.ContentDir == null) return Error(404, "no --content folder set");
            string relative = path.TrimStart('/');
            if (relative.Contains("..") || relative.Contains('\\')) return Error(400, "bad path");
            if (relative.Length == 0) return Error(404, "not found");
            string full = Path.GetFullPath(Path.Combine(settings.ContentDir, relative));
            if (!full.StartsWith(settings.ContentDir + Path.DirectorySeparatorChar)) return Error(400, "bad path");

            if (File.Exists(full))
                return new Reply(200, full.EndsWith(".json") ? "application/json" : "application/octet-stream", File.ReadAllBytes(full));
            if (!Directory.Exists(full)) return Error(404, "not found");

            using var memory = new MemoryStream();
            using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            {
                var files = Directory.GetFiles(full, "*", SearchOption.AllDirectories)
                    .Select(f => (file: f, name: Path.GetRelativePath(full, f).Replace('\\', '/')))
                    .OrderBy(f => f.name, StringComparer.Ordinal);
                foreach (var (file, name) in files)
                {
                    var entry = zip.CreateEntry(name, CompressionLevel.Optimal);
                    entry.LastWriteTime = File.GetLastWriteTime(file);
                    using var target = entry.Open();
                    using var source = File.OpenRead(file);
                    source.CopyTo(target);
                }
            }
            return new Reply(200, "application/zip", memory.ToArray());
        }
    }
}

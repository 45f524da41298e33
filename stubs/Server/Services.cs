// Stand-in server for the DLC lookup, DLC content, leaderboard and support-ticket services:
// the leaderboard store (best score per player, ranked) and the support-ticket store.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StubServer
{
    // Scores per "env/table/leaderboard", best score per player; higher ranks first and an equal
    // score ranks by who reached it first. Kept in memory as
    // { board: { userId: {userId, meta, score, order, gameData} } }.
    public class Leaderboard
    {
        readonly JsonObject boards = new JsonObject();
        long order;

        // Body {"requests":[...]}; the answer is an array with one slot per request, in order.
        public JsonArray Batch(string env, string body)
        {
            var requests = JsonNode.Parse(body)?["requests"] as JsonArray
                ?? throw new FormatException("body needs a \"requests\" array");
            var answers = new JsonArray();
            foreach (var node in requests)
            {
                try { answers.Add(One(env, node as JsonObject ?? throw new FormatException("a request is not an object"))); }
                catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is OverflowException)
                {
                    answers.Add(new JsonObject { ["error"] = e.Message });
                }
            }
            return answers;
        }

        JsonObject One(string env, JsonObject r)
        {
            string table = Text(r, "table", true), name = Text(r, "leaderboard", true);
            string key = env + "/" + table + "/" + name;
            var board = boards[key] as JsonObject;

            if (r.ContainsKey("score"))   // postScore
            {
                string user = Text(r, "userId", true);
                long score = Number(r["score"]);
                if (board == null) boards[key] = board = new JsonObject();
                bool best = board[user] == null || score > (long)board[user]["score"];
                if (best)
                {
                    board[user] = new JsonObject
                    {
                        ["userId"] = user, ["meta"] = Text(r, "meta", false), ["score"] = score, ["order"] = ++order,
                        ["gameData"] = (r["info"] as JsonObject ?? new JsonObject()).DeepClone(),
                    };
                }
                return new JsonObject { ["result"] = best };   // true: it is now the player's best
            }
            if (r.ContainsKey("request"))   // requestTop
            {
                long count = Number(r["request"]);
                if (count < 0) throw new FormatException("\"request\" (count) must not be negative");
                string user = Text(r, "userId", false);
                var ranked = (board ?? new JsonObject()).Select(kv => kv.Value)
                    .OrderByDescending(e => (long)e["score"]).ThenBy(e => (long)e["order"]).ToList();
                int index = ranked.FindIndex(e => user != null && (string)e["userId"] == user);
                var entries = ranked.Take((int)Math.Min(count, int.MaxValue)).Select(e => (JsonNode)new JsonObject
                {
                    ["userId"] = e["userId"].DeepClone(), ["meta"] = e["meta"]?.DeepClone(),
                    ["score"] = e["score"].DeepClone(), ["gameData"] = e["gameData"]?.DeepClone() ?? new JsonObject(),
                });
                return new JsonObject
                {
                    ["result"] = new JsonObject
                    {
                        ["name"] = name,
                        ["limit"] = count,
                        ["entries"] = new JsonArray(entries.ToArray()),
                        ["playerRank"] = index < 0 ? -1 : index + 1,                       // 1 = top, -1 = not ranked
                        ["playerSore"] = index < 0 ? -1 : (long)ranked[index]["score"],    // spelled as the client reads it
                    },
                };
            }
            throw new FormatException("request has neither \"score\" (postScore) nor \"request\" (requestTop)");
        }

        static string Text(JsonObject r, string key, bool required)
        {
            var node = r[key];
            if (node == null)
                return required ? throw new FormatException("\"" + key + "\" is required") : null;
            return node.GetValueKind() == JsonValueKind.String ? (string)node : node.ToJsonString();
        }

        // Accepts 12, 12.0 or "12".
        static long Number(JsonNode node)
        {
            if (node is JsonValue value)
            {
                var element = value.GetValue<JsonElement>();
                if (element.ValueKind == JsonValueKind.Number)
                    return element.TryGetInt64(out long n) ? n : checked((long)element.GetDouble());
                if (element.ValueKind == JsonValueKind.String && long.TryParse(element.GetString(), out long s))
                    return s;
            }
            throw new FormatException("expected a number, got " + (node?.ToJsonString() ?? "null"));
        }
    }

    // Tickets go to TEMP/tickets/<id>/ticket.json, attached files to TEMP/tickets/<id>/files/, in a
    // temporary folder removed on exit.
    public class Tickets
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "stub-server-" + Environment.ProcessId, "tickets");
        int last;

        public Tickets()
        {
            Directory.CreateDirectory(dir);
        }

        public string FolderOf(int id) => Path.Combine(dir, id.ToString());

        public void Cleanup()
        {
            try { Directory.Delete(Path.GetDirectoryName(dir), true); } catch (IOException) { }
        }

        public JsonObject Accept(HttpListenerRequest request, string path, byte[] body)
        {
            var ticket = JsonNode.Parse(Encoding.UTF8.GetString(body)) as JsonObject
                ?? throw new FormatException("the ticket is not a JSON object");
            int id = ++last;
            string folder = FolderOf(id);
            Directory.CreateDirectory(Path.Combine(folder, "files"));

            var headers = new JsonObject();
            foreach (string name in request.Headers.AllKeys) headers[name] = request.Headers[name];
            var stored = new JsonObject
            {
                ["id"] = id,
                ["received"] = DateTime.UtcNow.ToString("o"),
                ["method"] = request.HttpMethod,
                ["path"] = path,
                ["contentType"] = request.ContentType,
                ["headers"] = headers,
                ["ticket"] = ticket,
            };

            // "files" is base64 of "key:path!base64(content)|..." (manual files as "manual:name!...").
            var attachments = new JsonArray();
            string files = ticket["files"] is JsonValue v && v.GetValueKind() == JsonValueKind.String ? (string)v : "";
            try
            {
                string list = Encoding.UTF8.GetString(Convert.FromBase64String(files));
                int count = 0;
                foreach (string part in list.Split('|', StringSplitOptions.RemoveEmptyEntries))
                {
                    int bang = part.LastIndexOf('!');
                    string label = bang < 0 ? part : part.Substring(0, bang);
                    int colon = label.IndexOf(':');
                    string key = colon < 0 ? "" : label.Substring(0, colon), filePath = label.Substring(colon + 1);
                    var info = new JsonObject { ["key"] = key, ["path"] = filePath };
                    try
                    {
                        byte[] data = Convert.FromBase64String(bang < 0 ? "" : part.Substring(bang + 1));
                        string saved = ++count + "_" + Safe(filePath.Substring(filePath.LastIndexOf('/') + 1));
                        File.WriteAllBytes(Path.Combine(folder, "files", saved), data);
                        info["file"] = saved;
                        info["size"] = data.Length;
                    }
                    catch (FormatException e) { info["error"] = e.Message; }
                    attachments.Add(info);
                }
            }
            catch (FormatException e) { stored["filesError"] = e.Message; }
            stored["attachments"] = attachments;

            File.WriteAllText(Path.Combine(folder, "ticket.json"), stored.ToJsonString(Program.Indented));
            return stored;
        }

        static string Safe(string name)
        {
            var chars = name.Select(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '_' ? c : '_').ToArray();
            string safe = new string(chars).Trim('.');
            return safe.Length == 0 ? "file" : safe;
        }
    }
}

// Stand-in for the Target Process server: answers GET /api/v1/<Collection> of its REST API v1 on
// loopback from a JSON data file (one object whose properties are the collections), with Basic
// authentication, `where` filters ((Field.Path eq 'text'), (Field.Path eq 12),
// (Field.Path in (1,2,3)), joined by ` and `), `take` and `skip` paging with a `Next` link.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ServiceStack.Text;

namespace TargetProcess
{
    public class TargetProcessServer : IDisposable
    {
        private const int DefaultTake = 25;
        private const int MaxTake = 1000;
        private const string Clause = @"\(\s*(?<field>[\w.]+)\s+(?<op>eq|in)\s+(?<value>'[^']*'|-?[\w.]+|\([^()]*\))\s*\)";
        /// <summary>
        /// Only eq and in clauses joined by and are understood and anything else gets 400, unlike
        /// Target Process, whose where also takes operators such as ne, gt, lt and contains.
        /// </summary>
        private static readonly Regex Where = new Regex(@"^\s*" + Clause + @"(\s+and\s+" + Clause + @")*\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex Path = new Regex(@"^/api/v1/(?<name>\w+)/?$", RegexOptions.IgnoreCase);

        private readonly Dictionary<string, List<string>> collections = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly HttpListener listener = new HttpListener();
        private readonly string authorization;
        private Thread thread;

        public TargetProcessServer(int port, string dataPath, string login, string password)
        {
            var root = JsonObject.Parse(File.ReadAllText(dataPath));
            foreach (var name in root.Keys)
            {
                collections[name] = SplitArray(root.GetUnescaped(name));
            }

            authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password));
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public string Url { get; }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Write(context.Response, 500, e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            // Only this exact Basic header is accepted, unlike Target Process, which also takes a
            // token in the query string.
            if (request.Headers["Authorization"] != authorization)
            {
                response.AddHeader("WWW-Authenticate", "Basic realm=\"TargetProcess\"");
                Write(response, 401, "Unauthorized");
                return;
            }

            var parts = request.RawUrl.Split(new[] { '?' }, 2);
            var path = Path.Match(parts[0]);
            // Every method but GET gets 404 here, unlike Target Process, which takes POST to
            // create and update entities.
            if (request.HttpMethod != "GET" || !path.Success || !collections.TryGetValue(path.Groups["name"].Value, out var items))
            {
                Write(response, 404, "Not found: " + request.HttpMethod + " " + parts[0]);
                return;
            }

            var rawQuery = parts.Length > 1 ? parts[1] : string.Empty;
            var query = rawQuery
                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Split(new[] { '=' }, 2))
                .ToDictionary(x => x[0].ToLowerInvariant(), x => x.Length > 1 ? Uri.UnescapeDataString(x[1].Replace('+', ' ')) : string.Empty);

            // Query parameters other than take, skip and where, such as include, are ignored and
            // items come back with every stored field, while Target Process returns only the
            // included fields.
            var take = query.TryGetValue("take", out var value) ? int.Parse(value) : DefaultTake;
            var skip = query.TryGetValue("skip", out value) ? int.Parse(value) : 0;
            take = Math.Max(1, Math.Min(take, MaxTake));

            var found = items;
            if (query.TryGetValue("where", out value))
            {
                var where = Where.Match(value);
                if (!where.Success)
                {
                    Write(response, 400, "Unsupported where: " + value);
                    return;
                }
                found = items.Where(x => Matches(JsonObject.Parse(x), where)).ToList();
            }

            // The answer is always JSON and the format parameter is ignored, unlike Target
            // Process, which answers XML unless JSON is asked for.
            var json = new StringBuilder("{\"Items\":[");
            json.Append(string.Join(",", found.Skip(skip).Take(take)));
            json.Append("]");
            if (skip + take < found.Count)
            {
                var rest = rawQuery.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Where(x => !x.StartsWith("take=", StringComparison.OrdinalIgnoreCase) && !x.StartsWith("skip=", StringComparison.OrdinalIgnoreCase));
                var next = request.Url.GetLeftPart(UriPartial.Authority) + parts[0] + "?" + string.Join("&", rest.Concat(new[] { "take=" + take, "skip=" + (skip + take) }));
                json.Append(",\"Next\":").Append(JsonSerializer.SerializeToString(next));
            }
            json.Append("}");

            response.ContentType = "application/json; charset=utf-8";
            Write(response, 200, json.ToString());
        }

        private static bool Matches(JsonObject item, Match where)
        {
            for (var i = 0; i < where.Groups["field"].Captures.Count; i++)
            {
                var actual = GetValue(item, where.Groups["field"].Captures[i].Value.Split('.'));
                var expected = where.Groups["value"].Captures[i].Value;
                var values = where.Groups["op"].Captures[i].Value.ToLowerInvariant() == "in"
                    ? expected.Trim('(', ')').Split(',')
                    : new[] { expected };
                if (actual == null || !values.Any(x => Same(actual, x.Trim())))
                {
                    return false;
                }
            }
            return true;
        }

        private static string GetValue(JsonObject item, string[] path)
        {
            for (var i = 0; item != null && i < path.Length - 1; i++)
            {
                item = item.Object(Key(item, path[i]));
            }
            var value = item?.Get(Key(item, path[path.Length - 1]));
            return string.IsNullOrEmpty(value) ? null : value;
        }

        private static string Key(JsonObject item, string name)
        {
            return item.Keys.FirstOrDefault(x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase)) ?? name;
        }

        private static bool Same(string actual, string expected)
        {
            if (expected.StartsWith("'"))
            {
                return string.Equals(actual, expected.Trim('\''), StringComparison.OrdinalIgnoreCase);
            }
            return decimal.TryParse(actual, NumberStyles.Number, CultureInfo.InvariantCulture, out var a)
                && decimal.TryParse(expected, NumberStyles.Number, CultureInfo.InvariantCulture, out var b)
                && a == b;
        }

        // Splits the raw text of a JSON array into the raw text of its elements, so items are
        // answered exactly as the data file holds them.
        private static List<string> SplitArray(string json)
        {
            var items = new List<string>();
            var depth = 0;
            var start = 0;
            var inString = false;
            for (var i = 0; i < json.Length; i++)
            {
                var c = json[i];
                if (inString)
                {
                    if (c == '\\')
                    {
                        i++;
                    }
                    else if (c == '"')
                    {
                        inString = false;
                    }
                }
                else if (c == '"')
                {
                    inString = true;
                }
                else if (c == '[' || c == '{')
                {
                    if (++depth == 1)
                    {
                        start = i + 1;
                    }
                }
                else if (c == ']' || c == '}' || c == ',')
                {
                    if (depth == 1)
                    {
                        var item = json.Substring(start, i - start).Trim();
                        if (item.Length > 0)
                        {
                            items.Add(item);
                        }
                        start = i + 1;
                    }
                    if (c != ',')
                    {
                        depth--;
                    }
                }
            }
            return items;
        }

        private static void Write(HttpListenerResponse response, int status, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}

// Stand-in for the company's server (the torlevex2internal web service, its apps domain, the
// mirror / data-center servers and the FCM send address), which can't be had here. It answers
// the paths WebService.cs posts to, storing in one SQLite file: schema.sql and seed.sql make a
// fresh store, kodes.sql is the kode table (kode -> SQL), TSql.cs runs the app's raw T-SQL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;

namespace TalsaVex.Server
{
    public static class ServerHost
    {
        /// <summary>Starts the server on url (port 0 takes a free port; app.Urls tells which)
        /// with the store dbPath, made from schema.sql and seed.sql when it holds no tables.</summary>
        public static WebApplication Start(string url, string dbPath)
        {
            var store = new Store(dbPath);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            app.Run(async ctx =>
            {
                System.Threading.Interlocked.Increment(ref inFlight);
                try { await Handle(store, ctx); }
                finally { System.Threading.Interlocked.Decrement(ref inFlight); }
            });
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static int inFlight;
        /// <summary>Requests being answered now (a test waits for none before it looks).</summary>
        public static int InFlight => inFlight;

        static readonly string[] kodePaths = { "api/apiload", "api/api2load", "apilokal/apiload", "apilokal/api2load", "apiload", "api2load" };
        static readonly string[] sqlPaths = { "db", "db/select", "db/exec", "db/report", "db/simpan" };

        static async Task Handle(Store store, HttpContext ctx)
        {
            var path = ctx.Request.Path.Value.Trim('/');
            if (path.StartsWith("torlevex2internal", StringComparison.OrdinalIgnoreCase))
                path = path.Substring("torlevex2internal".Length).Trim('/');
            var low = path.ToLowerInvariant();
            if (low == "ack")
            {
                await ctx.Response.WriteAsync("connected");
                return;
            }
            if (low.StartsWith("admin/assets/") && HttpMethods.IsGet(ctx.Request.Method))
            {
                // The pictures under admin/assets (PageMenu's banner): a blank placeholder.
                Console.WriteLine("server: /" + path + " -> blank image");
                ctx.Response.ContentType = "image/png";
                await ctx.Response.Body.WriteAsync(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII="));
                return;
            }
            if (!HttpMethods.IsPost(ctx.Request.Method))
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            string body;
            using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
                body = await reader.ReadToEndAsync();
            var form = Form(body);
            string kode = null, answer;
            if (Array.IndexOf(kodePaths, low) >= 0) kode = form.GetValueOrDefault("kode") ?? "";
            else if (low.StartsWith("api/")) kode = path.Substring(4);
            else if (low.StartsWith("db/") && Array.IndexOf(sqlPaths, low) < 0 || low == "fcm/send") kode = path;
            if (kode != null) answer = store.Kode(kode, form);
            else if (Array.IndexOf(sqlPaths, low) >= 0) answer = store.Sql(form.GetValueOrDefault("query") ?? "", low == "db/report");
            else
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            Console.WriteLine("server: /" + path + (kode != null && kode != path ? " " + kode : "") + " -> " + answer.Substring(0, Math.Min(answer.Length, 160)));
            ctx.Response.ContentType = "application/json";
            await ctx.Response.WriteAsync(answer);
        }

        /// <summary>The fields of a body: JSON (fcm/send), or URL-encoded k=v&amp;k=v.</summary>
        static Dictionary<string, string> Form(string body)
        {
            var form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (body.TrimStart().StartsWith("{"))
            {
                foreach (var p in JsonDocument.Parse(body).RootElement.EnumerateObject())
                    form[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                return form;
            }
            foreach (var p in QueryHelpers.ParseQuery(body))
                form[p.Key] = p.Value.ToString();
            return form;
        }
    }

    class Store
    {
        readonly string connection;
        readonly object gate = new object();
        static readonly Dictionary<string, (string Sql, bool Report)> kodes = LoadKodes();

        public Store(string dbPath)
        {
            connection = new SqliteConnectionStringBuilder { DataSource = dbPath, Pooling = false }.ToString();
            using var c = new SqliteConnection(connection);
            c.Open();
            using var tx = c.BeginTransaction();
            if (Convert.ToInt64(Command(c, tx, "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'").ExecuteScalar()) == 0)
                Command(c, tx, Resource("schema") + "\n" + Resource("seed")).ExecuteNonQuery();
            tx.Commit();
        }

        /// <summary>Runs the kode's SQL with @p0…@pN from params[i] and every other field by its
        /// name (missing ones are NULL). An Api method whose form names a kode (getReportList,
        /// detailReportAction …) runs "METHOD/KODE" when the table has it.</summary>
        public string Kode(string kode, Dictionary<string, string> form)
        {
            if (form.TryGetValue("kode", out var sub) && kodes.ContainsKey(kode + "/" + sub)) kode += "/" + sub;
            if (!kodes.TryGetValue(kode, out var k))
                return Answer("false", "Kode " + kode + " tidak ada di server", new List<Dictionary<string, object>>());
            return Run(k.Report, (c, tx, res) =>
            {
                var sql = k.Sql;
                // "{lookup}": the first statement reads look-up SQL stored in the server's own rows
                // (a question's answer list), which runs in its place in the rest.
                if (sql.Contains("{lookup}"))
                {
                    int end = sql.IndexOf(';');
                    var lookup = Convert.ToString(Bind(Command(c, tx, sql.Substring(0, end)), form).ExecuteScalar()) ?? "";
                    sql = sql.Substring(end + 1).Replace("{lookup}", lookup.Replace("<petiksatu>", "'").Trim().TrimEnd(';'));
                }
                Read(Bind(Command(c, tx, sql), form), res);
            });
        }

        static SqliteCommand Bind(SqliteCommand cmd, Dictionary<string, string> form)
        {
            foreach (Match m in Regex.Matches(cmd.CommandText, @"@(\w+)"))
            {
                var name = m.Groups[1].Value;
                if (cmd.Parameters.Contains("@" + name)) continue;
                var p = Regex.Match(name, @"^p(\d+)$");
                var value = form.GetValueOrDefault(p.Success ? "params[" + p.Groups[1].Value + "]" : name);
                cmd.Parameters.AddWithValue("@" + name, (object)value ?? DBNull.Value);
            }
            return cmd;
        }

        public string Sql(string query, bool report) => Run(report, (c, tx, res) => TSql.Run(c, tx, query, res));

        /// <summary>One transaction per request; an error rolls it back and answers status "false".</summary>
        string Run(bool report, Action<SqliteConnection, SqliteTransaction, Result> work)
        {
            var res = new Result();
            try
            {
                lock (gate)
                {
                    using var c = new SqliteConnection(connection);
                    c.Open();
                    using var tx = c.BeginTransaction();
                    work(c, tx, res);
                    tx.Commit();
                }
            }
            catch (Exception ex)
            {
                return Answer("false", ex.Message, new List<Dictionary<string, object>>());
            }
            var rows = new List<Dictionary<string, object>>();
            if (report && res.Names.Count > 0)
                rows.Add(Columns(res.Names));
            foreach (var row in res.Rows)
            {
                if (report)
                {
                    rows.Add(Columns(Array.ConvertAll(row, v => Convert.ToString(v, CultureInfo.InvariantCulture) ?? "")));
                    continue;
                }
                var d = new Dictionary<string, object>();
                for (int i = 0; i < row.Length; i++) d[res.Names[i]] = row[i];
                rows.Add(d);
            }
            return Answer("true", "Success", rows);
        }

        static Dictionary<string, object> Columns(IList<string> values)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i < values.Count; i++) d["Column" + (i + 1)] = values[i];
            return d;
        }

        static string Answer(string status, string pesan, List<Dictionary<string, object>> rows) =>
            JsonSerializer.Serialize(new Dictionary<string, object> { ["pesan"] = pesan, ["status"] = status, ["result"] = rows }, json);

        static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static SqliteCommand Command(SqliteConnection c, SqliteTransaction tx, string sql)
        {
            var cmd = c.CreateCommand();
            cmd.Transaction = tx;
            cmd.CommandText = sql;
            return cmd;
        }

        /// <summary>Runs every statement of cmd; the rows of the last one that answers rows are kept.</summary>
        public static void Read(SqliteCommand cmd, Result res)
        {
            using var r = cmd.ExecuteReader();
            do
            {
                if (r.FieldCount == 0) continue;
                res.Names.Clear();
                res.Rows.Clear();
                for (int i = 0; i < r.FieldCount; i++) res.Names.Add(r.GetName(i));
                while (r.Read())
                {
                    var row = new object[r.FieldCount];
                    for (int i = 0; i < row.Length; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                    res.Rows.Add(row);
                }
            } while (r.NextResult());
        }

        /// <summary>The file name.sql and then each name.AREA.sql (one per part of the app), joined.</summary>
        static string Resource(string name)
        {
            var text = new StringBuilder();
            foreach (var file in typeof(Store).Assembly.GetManifestResourceNames()
                         .Where(n => n == name + ".sql" || n.StartsWith(name + ".") && n.EndsWith(".sql")).OrderBy(n => n.Length > name.Length + 4).ThenBy(n => n, StringComparer.Ordinal))
            {
                using var s = typeof(Store).Assembly.GetManifestResourceStream(file);
                using var reader = new StreamReader(s);
                text.AppendLine(reader.ReadToEnd());
            }
            return text.ToString();
        }

        /// <summary>kodes.sql: each "-- kode: NAME" line (with " report" for the ReportList
        /// form) starts the SQL that answers NAME; "-- kode:" lines that follow one another share
        /// the SQL after the last of them.</summary>
        static Dictionary<string, (string, bool)> LoadKodes()
        {
            var table = new Dictionary<string, (string, bool)>(StringComparer.OrdinalIgnoreCase);
            var names = new List<(string Name, bool Report)>();
            var sql = new StringBuilder();
            foreach (var line in (Resource("kodes") + "\n-- kode: -").Split('\n'))
            {
                var m = Regex.Match(line, @"^--\s*kode:\s*(\S+)(\s+report)?");
                if (!m.Success)
                {
                    sql.AppendLine(line);
                    continue;
                }
                if (sql.ToString().Trim().Length > 0)
                {
                    foreach (var (name, report) in names) table[name] = (sql.ToString().Trim(), report);
                    names.Clear();
                    sql.Clear();
                }
                names.Add((m.Groups[1].Value, m.Groups[2].Success));
            }
            return table;
        }
    }

    class Result
    {
        public readonly List<string> Names = new List<string>();
        public readonly List<object[]> Rows = new List<object[]>();
    }
}

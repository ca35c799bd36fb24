// The phone a test drives: a fresh server stand-in (in this process, on a free loopback port,
// with a fresh database), the settings pointing the app at it, a HOME of its own for the app's
// local database, then the app started as host/ starts it (MainActivity through the stand-in
// launcher). The test then acts as the user on the main loop and looks at the screen and at the
// server's rows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.Data.Sqlite;
using TalsaVex.Server;
using Xamarin.Forms;
using Xunit;

namespace TalsaVex.Tests
{
    public sealed class Phone : IDisposable
    {
        public readonly string Home, ServerDb, ServerUrl;
        public readonly WebApplication Server;

        public Phone(bool start = true)
        {
            Home = Path.Combine(Path.GetTempPath(), "talsavex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
            ServerDb = Path.Combine(Home, "server.db");
            Server = ServerHost.Start("http://127.0.0.1:0", ServerDb);
            ServerUrl = Server.Urls.First();
            Environment.SetEnvironmentVariable("TALSAVEX_SERVER", ServerUrl);
            if (start) Launch();
        }

        /// <summary>Starts the app as host/ does.</summary>
        public void Launch()
        {
            Launcher.StartMain(typeof(TalsaVex.Droid.MainActivity).Assembly);
            Idle();
        }

        /// <summary>Waits until the main loop and the server have both been quiet a while.</summary>
        public void Idle(int quietMs = 400, int timeoutMs = 30000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < end)
            {
                if (!MainLoop.IsIdle || ServerHost.InFlight > 0) quietSince = DateTime.UtcNow;
                else if ((DateTime.UtcNow - quietSince).TotalMilliseconds >= quietMs) return;
                Thread.Sleep(20);
            }
        }

        /// <summary>Runs the action on the main loop, as a user's touch does, then waits.</summary>
        public void Do(Action action)
        {
            MainLoop.Run(action);
            Idle();
        }

        public T Get<T>(Func<T> read) => MainLoop.Run(read);

        /// <summary>The pages on screen, outermost first (MainPage, Detail, current page, popups).</summary>
        public List<Page> Visible => MainLoop.Run(Screen.Visible);

        public Page Top => Visible.LastOrDefault();

        /// <summary>Waits until a page of type T is on screen and returns it.</summary>
        public T Shown<T>(int timeoutMs = 20000) where T : Page
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < end)
            {
                var page = Visible.OfType<T>().LastOrDefault();
                if (page != null) { Idle(); return page; }
                Thread.Sleep(50);
            }
            Assert.Fail(typeof(T).Name + " is not on screen; on screen: " + string.Join(", ", Visible.Select(p => p.GetType().Name)));
            return null;
        }

        public T Find<T>(Element root, string name) where T : class => Get(() => root.FindByName<T>(name) ?? throw new InvalidOperationException(name + " not found"));

        /// <summary>Signs in through the login page as the user would; returns the page shown.</summary>
        public Page Login(string user, string password)
        {
            var login = Shown<TalsaVex.MainView.Page_Login_Awal>();
            Do(() =>
            {
                login.FindByName<Entry>("entryUserEmail").Text = user;
                login.FindByName<Entry>("entryUserPassword").Text = password;
                login.FindByName<Button>("buttonLogin").SendClicked();
            });
            return Top;
        }

        /// <summary>Signs in as a seeded user (admin, supervisor, sales) and waits for the home page.</summary>
        public TalsaVex.MainHome.PageUtama SignIn(string user = "sales")
        {
            Login(user, Password(user));
            return Shown<TalsaVex.MainHome.PageUtama>();
        }

        public string Password(string user) => (string)Scalar("SELECT Password FROM MasterStaff WHERE UserName = @p0", user);

        public void Answer(params string[] answers) => Dialogs.Answer(answers);

        /// <summary>The dialogs shown since the start (kind: title | message).</summary>
        public List<string> DialogsShown { get { lock (Dialogs.Shown) return Dialogs.Shown.ToList(); } }

        public bool Said(string text) => DialogsShown.Any(d => d.Contains(text));

        /// <summary>Rows of the server stand-in's database.</summary>
        public List<Dictionary<string, object>> Rows(string sql, params object[] args)
        {
            using var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = ServerDb, Pooling = false }.ToString());
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            using var r = cmd.ExecuteReader();
            var rows = new List<Dictionary<string, object>>();
            while (r.Read())
            {
                var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                rows.Add(row);
            }
            return rows;
        }

        public object Scalar(string sql, params object[] args) => Rows(sql, args).FirstOrDefault()?.Values.FirstOrDefault();

        public void Dispose() { }
    }
}

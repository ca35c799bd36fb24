// Each test runs in a child process of its own, as the app runs in a process of its own on a
// phone: its statics, Xamarin.Forms' and the stand-ins' start fresh. A [Fact] calls
// Fork.Child(); in the test runner that starts this assembly again for the same method and
// fails with the child's output unless the child passes; in the child it returns false and the
// test body runs.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

namespace TalsaVex.Tests
{
    public static class Fork
    {
        const string Marker = "TALSAVEX_TEST_CHILD";

        public static bool Child([CallerMemberName] string method = "")
        {
            if (Environment.GetEnvironmentVariable(Marker) == "1") return false;
            var type = new StackFrame(1).GetMethod().DeclaringType;
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add("exec");
            psi.ArgumentList.Add(Assembly.GetExecutingAssembly().Location);
            psi.ArgumentList.Add(type.FullName);
            psi.ArgumentList.Add(method);
            psi.Environment[Marker] = "1";
            using var p = Process.Start(psi);
            var output = new System.Text.StringBuilder();
            p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            if (!p.WaitForExit(180000)) { p.Kill(true); output.AppendLine("TIMEOUT"); }
            p.WaitForExit();
            string text;
            lock (output) text = output.ToString();
            Assert.True(p.ExitCode == 0, type.Name + "." + method + " failed in its process:\n" + Tail(text, 12000));
            return true;
        }

        static string Tail(string s, int n) => s.Length <= n ? s : "…" + s.Substring(s.Length - n);

        public static int Main(string[] args)
        {
            try
            {
                var type = Type.GetType(args[0], true);
                var method = type.GetMethod(args[1]);
                var test = Activator.CreateInstance(type);
                try { method.Invoke(test, null); }
                finally { (test as IDisposable)?.Dispose(); }
                Console.WriteLine("PASS " + args[1]);
                Console.Out.Flush();
                Environment.Exit(0);
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("FAIL " + (e is TargetInvocationException t ? t.InnerException : e));
                Console.Out.Flush();
                Environment.Exit(1);
                return 1;
            }
        }
    }
}

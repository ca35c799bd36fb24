// Stand-in of the Android host (not Android code): every dialog the app shows (Forms alerts,
// action sheets, prompts, UserDialogs, AlertDialog) is answered from one queue that a test or a
// run fills. An empty queue takes the accept / first button. Each dialog is printed.
using System;
using System.Collections.Generic;

namespace Android.Host
{
    public static class Dialogs
    {
        static readonly Queue<string> answers = new Queue<string>();
        public static readonly List<string> Shown = new List<string>();

        /// <summary>Queues answers: a button's text, or the text typed into a prompt.</summary>
        public static void Answer(params string[] texts)
        {
            lock (answers) foreach (var t in texts) answers.Enqueue(t);
        }

        public static void Clear()
        {
            lock (answers) { answers.Clear(); Shown.Clear(); }
        }

        /// <summary>Shows a dialog; returns the queued answer, else the first button (or null).</summary>
        public static string Next(string kind, string title, string message, params string[] buttons)
        {
            string answer;
            lock (answers)
            {
                answer = answers.Count > 0 ? answers.Dequeue() : null;
                Shown.Add(kind + ": " + title + " | " + message);
            }
            if (answer == null)
            {
                foreach (var b in buttons ?? Array.Empty<string>())
                    if (!string.IsNullOrEmpty(b)) { answer = b; break; }
            }
            Log.Print(kind, (title ?? "") + " | " + (message ?? "") + " [" + string.Join(", ", buttons ?? Array.Empty<string>()) + "] -> " + answer);
            return answer;
        }
    }

    /// <summary>Every dialog, toast and log line of the host is printed through here.</summary>
    public static class Log
    {
        public static bool Quiet = Environment.GetEnvironmentVariable("TALSAVEX_QUIET") == "1";
        public static readonly List<string> Lines = new List<string>();

        public static void Print(string tag, string text)
        {
            var line = Record(tag, text);
            if (!Quiet) Console.WriteLine(line);
        }

        /// <summary>Keeps a line without printing it (logcat: the app prints its own log lines).</summary>
        public static string Record(string tag, string text)
        {
            var line = "[" + tag + "] " + text;
            lock (Lines) Lines.Add(line);
            return line;
        }
    }
}

// Stand-in of the Android host (not Android code): the UI thread. One thread runs the queued
// work in order, with a SynchronizationContext so that awaits in the app resume on it, as on
// Android's main looper.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.Host
{
    public static class MainLoop
    {
        static readonly object gate = new object();
        static readonly Queue<Action> work = new Queue<Action>();
        static Thread thread;
        static int busy;

        public static Thread Thread => thread;
        public static bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>Called after each piece of work has run (the screen stand-in looks for page changes).</summary>
        public static event Action AfterWork;

        /// <summary>Starts the UI thread once.</summary>
        public static void Start()
        {
            lock (gate)
            {
                if (thread != null) return;
                thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                thread.Start();
            }
        }

        public static void Post(Action action)
        {
            Start();
            lock (gate)
            {
                work.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public static void Run(Action action) => Run<object>(() => { action(); return null; });

        public static T Run<T>(Func<T> func)
        {
            if (IsMainThread) return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public static bool IsIdle { get { lock (gate) return work.Count == 0 && busy == 0; } }

        /// <summary>Waits until the queue has stayed empty for quietMs (work that awaits the
        /// network posts again when its answer comes), or until timeout.</summary>
        public static bool WaitIdle(int quietMs = 300, int timeoutMs = 30000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < end)
            {
                bool idle;
                lock (gate) idle = work.Count == 0 && busy == 0;
                if (!idle) quietSince = DateTime.UtcNow;
                else if ((DateTime.UtcNow - quietSince).TotalMilliseconds >= quietMs) return true;
                Thread.Sleep(20);
            }
            return false;
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LoopContext());
            while (true)
            {
                Action next;
                lock (gate)
                {
                    while (work.Count == 0) Monitor.Wait(gate);
                    next = work.Dequeue();
                    busy++;
                }
                try { next(); }
                catch (Exception e) { Log.Print("FATAL", "unhandled on main thread: " + e); }
                try { AfterWork?.Invoke(); }
                catch (Exception e) { Log.Print("FATAL", "screen: " + e); }
                lock (gate) busy--;
            }
        }

        sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => MainLoop.Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

// Stand-in of the Android host (not Android code): the activity manager. It starts the app's
// activities on the main loop with their life cycle (OnCreate, OnStart, OnResume; the one below
// is paused and stopped), brings new intents to a running activity (OnNewIntent, as for a
// notification tap with SingleTop), and finishes them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using State = Android.App.Activity.State;

namespace Android.Host
{
    public static class Launcher
    {
        static readonly List<Activity> stack = new List<Activity>();

        /// <summary>The app's assembly (where its activities and services are).</summary>
        public static Assembly App { get; private set; }

        public static Activity Current { get { lock (stack) return stack.LastOrDefault(); } }
        public static List<Activity> Activities { get { lock (stack) return stack.ToList(); } }

        /// <summary>Starts the [Activity(MainLauncher = true)] class of the app. As on Android,
        /// the app's own files folder (SpecialFolder.Personal) exists before it runs.</summary>
        public static Activity StartMain(Assembly app)
        {
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create);
            var type = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException(app.GetName().Name + " has no [Activity(MainLauncher = true)]");
            return Start(type);
        }

        /// <summary>Starts the activity (with the intent, if given) and waits until it is resumed.</summary>
        public static Activity Start(Type activity, Intent intent = null)
        {
            App ??= activity.Assembly;
            MainLoop.Run(() => StartActivity(intent ?? new Intent(Android.App.Application.Context, activity)));
            return Activities.LastOrDefault(a => a.GetType() == activity);
        }

        /// <summary>Brings an intent to the app as the system would (a notification tap): to the
        /// running activity it names (OnNewIntent), else to a new one.</summary>
        public static void Deliver(Intent intent)
        {
            MainLoop.Run(() => StartActivity(intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop)));
        }

        internal static void StartActivity(Intent intent)
        {
            var type = intent.Component ?? throw new InvalidOperationException("ActivityNotFoundException: " + intent);
            App ??= type.Assembly;
            bool singleTop = (intent.Flags & ActivityFlags.SingleTop) != 0, clearTop = (intent.Flags & ActivityFlags.ClearTop) != 0;
            Activity existing, top;
            lock (stack) { existing = stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing); top = stack.LastOrDefault(); }

            if (existing != null && (clearTop || existing == top))
            {
                foreach (var above in Activities.SkipWhile(a => a != existing).Skip(1).Reverse()) Destroy(above);
                if (singleTop)
                {
                    Log.Print("ACTIVITY", "new intent to " + type.Name + ": " + intent);
                    if (existing.LifeState == State.Resumed) { existing.OnPause(); existing.LifeState = State.Paused; }
                    existing.OnNewIntent(intent);
                    Resume(existing);
                    return;
                }
                if (clearTop) Destroy(existing);
            }

            top = Current;
            if (top != null && top.LifeState == State.Resumed) { top.OnPause(); top.LifeState = State.Paused; }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            lock (stack) stack.Add(activity);
            Log.Print("ACTIVITY", "start " + type.Name + ": " + intent);
            activity.OnCreate(null);
            activity.LifeState = State.Created;
            Resume(activity);
            if (top != null && top.LifeState == State.Paused) { top.OnStop(); top.LifeState = State.Stopped; }
        }

        internal static void Finish(Activity activity)
        {
            bool wasTop = activity == Current;
            if (activity.LifeState == State.Resumed) { activity.OnPause(); activity.LifeState = State.Paused; }
            lock (stack) stack.Remove(activity);
            if (wasTop && Current != null) Resume(Current);
            Destroy(activity);
        }

        static void Resume(Activity a)
        {
            if (a.LifeState == State.Stopped) a.OnRestart();
            if (a.LifeState == State.Created || a.LifeState == State.Stopped) { a.OnStart(); a.LifeState = State.Started; }
            if (a.LifeState != State.Resumed) { a.OnResume(); a.LifeState = State.Resumed; }
        }

        static void Destroy(Activity a)
        {
            lock (stack) stack.Remove(a);
            a.IsFinishing = true;
            if (a.LifeState == State.Resumed) { a.OnPause(); a.LifeState = State.Paused; }
            if (a.LifeState == State.Paused || a.LifeState == State.Started) { a.OnStop(); a.LifeState = State.Stopped; }
            if (a.LifeState != State.Destroyed) { a.OnDestroy(); a.LifeState = State.Destroyed; }
            Log.Print("ACTIVITY", "finished " + a.GetType().Name);
        }
    }
}

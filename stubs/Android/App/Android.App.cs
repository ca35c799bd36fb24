// Stand-in of Mono.Android's Android.App: only what the app calls. Activities are run by the host
// launcher (Android.Host.Launcher); notifications go to Android.Host.Notifications; alarms are
// recorded in Android.Host.Alarms; AlertDialogs are answered from Android.Host.Dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        internal enum State { New, Created, Started, Resumed, Paused, Stopped, Destroyed }
        internal State LifeState;
        internal View ContentView;

        public virtual Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public bool IsFinishing { get; internal set; }

        public void SetIntent(Intent newIntent) => Intent = newIntent;

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnRestart() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnStop() { }
        protected internal virtual void OnDestroy() { }
        protected internal virtual void OnNewIntent(Intent intent) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            MainLoop.Post(() => Launcher.Finish(this));
        }

        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            if (ContentView != null) throw new InvalidOperationException("requestFeature() must be called before adding content");
            Window.Features |= featureId;
            return true;
        }

        public virtual void SetContentView(int layoutResID)
        {
            ContentView = LayoutInflater.Inflate(GetType().Assembly, layoutResID, this);
        }

        public View FindViewById(int id) => ContentView?.FindViewById(id);

        /// <summary>The user has granted every permission the app asks for on this device.</summary>
        public Permission CheckSelfPermission(string permission) => Permission.Granted;

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Log.Print("PERMISSION", string.Join(", ", permissions) + " -> granted");
            MainLoop.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));
        }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Service : Context
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public bool Lights { get; private set; }
        public bool Vibration { get; private set; }
        public long[] VibrationPattern { get; private set; }
        public Android.Net.Uri Sound { get; private set; }

        public void EnableLights(bool lights) => Lights = lights;
        public void EnableVibration(bool vibration) => Vibration = vibration;
        public void SetVibrationPattern(long[] pattern) => VibrationPattern = pattern;
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) => Sound = sound;
    }

    /// <summary>A posted notification as the user sees it in the shade (built by NotificationCompat.Builder).</summary>
    public class Notification : Java.Lang.Object
    {
        public int Id { get; internal set; }
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public string BigText { get; internal set; }
        public int SmallIcon { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public long[] Vibrate { get; internal set; }
        public Android.Net.Uri Sound { get; internal set; }
        public List<Action> Actions { get; } = new List<Action>();

        public class Action
        {
            public Action(int icon, string title, PendingIntent intent) { Icon = icon; Title = title; ActionIntent = intent; }
            public int Icon { get; }
            public string Title { get; }
            public PendingIntent ActionIntent { get; }
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (Notifications.Channels) if (!Notifications.Channels.ContainsKey(channel.Id)) Notifications.Channels[channel.Id] = channel;
        }
    }

    [Flags]
    public enum PendingIntentFlags { Immutable = 0x4000000, UpdateCurrent = 0x8000000, OneShot = 0x40000000 }

    public class PendingIntent : Java.Lang.Object
    {
        readonly bool broadcast;
        readonly Context context;
        bool sent;

        PendingIntent(Context context, int requestCode, Intent intent, PendingIntentFlags flags, bool broadcast)
        {
            this.context = context;
            RequestCode = requestCode;
            Intent = intent;
            Flags = flags;
            this.broadcast = broadcast;
        }

        public int RequestCode { get; }
        public Intent Intent { get; }
        public PendingIntentFlags Flags { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent(context, requestCode, intent, flags, false);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent(context, requestCode, intent, flags, true);

        /// <summary>Does what the intent asks: starts (or brings a new intent to) its activity, or runs its receiver.</summary>
        public void Send()
        {
            if (sent && (Flags & PendingIntentFlags.OneShot) != 0) throw new InvalidOperationException("PendingIntent.CanceledException: one-shot intent already sent");
            sent = true;
            if (broadcast)
                MainLoop.Post(() => ((BroadcastReceiver)Activator.CreateInstance(Intent.Component)).OnReceive(context, Intent));
            else
                MainLoop.Post(() => Launcher.StartActivity(Intent));
        }
    }

    public enum AlarmType { RtcWakeup = 0 }

    public class AlarmManager : Java.Lang.Object
    {
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
            => Alarms.Set(type, triggerAtMillis, intervalMillis, operation);
    }

    public class AlertDialog : Java.Lang.Object
    {
        public const int ButtonPositive = -1, ButtonNegative = -2;

        public class Builder : Java.Lang.Object
        {
            string title, message, positive, negative;
            EventHandler<DialogClickEventArgs> onPositive, onNegative;
            View view;

            public Builder(Context context) { }

            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { positive = text; onPositive = handler; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { negative = text; onNegative = handler; return this; }

            /// <summary>Shows the dialog: its answer (a button's text) comes from the host's answer
            /// queue and the button's handler runs on the main loop, as after a tap.</summary>
            public AlertDialog Show()
            {
                var dialog = new AlertDialog();
                string answer = Dialogs.Next("ALERTDIALOG", title, message, positive, negative);
                if (answer != null && answer == positive && onPositive != null)
                    MainLoop.Post(() => onPositive(dialog, new DialogClickEventArgs(ButtonPositive)));
                else if (answer != null && answer == negative && onNegative != null)
                    MainLoop.Post(() => onNegative(dialog, new DialogClickEventArgs(ButtonNegative)));
                return dialog;
            }
        }
    }
}

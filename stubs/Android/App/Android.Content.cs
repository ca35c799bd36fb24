// Stand-in of Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res: only what
// the app calls. Starting an activity goes to the host launcher (Android.Host.Launcher).
using System;
using System.Collections.Generic;
using Android.Host;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string PowerService = "power";
        public const string NotificationService = "notification";
        public const string AlarmService = "alarm";

        public virtual string PackageName => Settings.PackageName;
        public virtual PM.PackageManager PackageManager => new PM.PackageManager();
        public virtual ContentResolver ContentResolver => new ContentResolver();
        public virtual Res.Resources Resources => new Res.Resources();

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case PowerService: return new Android.OS.PowerManager();
                case NotificationService: return new Android.App.NotificationManager();
                case AlarmService: return new Android.App.AlarmManager();
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => MainLoop.Post(() => Launcher.StartActivity(intent));
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000, NewTask = 0x10000000, SingleTop = 0x20000000 }

    public class Intent : Java.Lang.Object
    {
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent() { }
        public Intent(Context packageContext, Type type) { Component = type; }

        /// <summary>The activity, receiver or service class the intent names.</summary>
        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v : null;
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public override string ToString() => (Component?.Name ?? "Intent") + " {" + string.Join(", ", extras) + "}";
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName;
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != Settings.PackageName) throw new Java.Lang.Exception("NameNotFoundException: " + packageName);
            return new PackageInfo { VersionName = Settings.VersionName };
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics();
    }
}

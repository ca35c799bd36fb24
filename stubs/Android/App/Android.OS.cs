// Stand-in of Mono.Android's Android.OS, Android.Provider, Android.Runtime, Android.Util and
// Android.Manifest: only what the app calls. Device values come from Android.Host.Settings.
using System;

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes { O = 26, S = 31, Tiramisu = 33 }

    public static class Build
    {
        public const string Unknown = "unknown";
        public static string Serial => Unknown;
        public static string Manufacturer => "samsung";
        public static string Model => "SM-A525F";
        public static string RadioVersion => "A525FXXU4BVJ1";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var dir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "sdcard");
                System.IO.Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }
    }

    [Flags]
    public enum WakeLockFlags { ScreenDim = 6, AcquireCausesWakeup = 0x10000000 }

    public class PowerManager : Java.Lang.Object
    {
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(levelAndFlags, tag);

        public class WakeLock : Java.Lang.Object
        {
            readonly string tag;
            bool counted = true;
            int held;

            internal WakeLock(WakeLockFlags flags, string tag) { this.tag = tag + " (" + flags + ")"; }

            public void SetReferenceCounted(bool value) => counted = value;

            public void Acquire()
            {
                held = counted ? held + 1 : 1;
                Host.Log.Print("POWER", "wake lock acquired: " + tag);
            }

            public void Release()
            {
                if (held == 0) throw new Java.Lang.Exception("WakeLock under-locked " + tag);
                held = counted ? held - 1 : 0;
                Host.Log.Print("POWER", "wake lock released: " + tag);
            }
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(Android.Content.ContentResolver resolver, string name)
                => name == AndroidId ? Host.Settings.DeviceId : null;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        /// <summary>The app's resource ids are final here (no library projects to renumber).</summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Error(string tag, string msg)
        {
            Host.Log.Record("E/" + tag, msg);
            return 0;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density => 2.625f;
        public int WidthPixels => 1080;
        public int HeightPixels => 2340;
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

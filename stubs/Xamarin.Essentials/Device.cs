// Stand-in for Xamarin.Essentials (DeviceInfo, Permissions, Launcher, Clipboard, Platform) on the
// Android host: an Android device that grants every permission; URIs that the app opens go to
// Android.Host.Settings.Open (recorded and printed, not followed).
using System;
using System.Threading.Tasks;
using Android.Host;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.Equals(b);
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => !a.Equals(b);
        public override string ToString() => name ?? "";
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string VersionString => "13";
        public static string Name => Environment.MachineName;
        public static string Manufacturer => "Standin";
        public static string Model => "Standin Host";
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
            public virtual bool ShouldShowRationale() => false;
        }

        public class Camera : BasePermission { }
        public class LocationAlways : BasePermission { }
        public class LocationWhenInUse : BasePermission { }
        public class Microphone : BasePermission { }
        public class StorageWrite : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => new T().CheckStatusAsync();
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => new T().RequestAsync();
        public static bool ShouldShowRationale<T>() where T : BasePermission, new() => new T().ShouldShowRationale();
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Settings.Open(uri.OriginalString);
            return Task.CompletedTask;
        }
    }

    public static class Clipboard
    {
        static string text;

        public static Task SetTextAsync(string value)
        {
            text = value;
            Log.Print("CLIPBOARD", value);
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync() => Task.FromResult(text);
    }

    public static class Platform
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

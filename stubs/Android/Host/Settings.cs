// Stand-in of the Android host (not Android code): the device values that a phone would give,
// read from the settings of the README (TALSAVEX_DEVICE_ID, TALSAVEX_GPS, TALSAVEX_PHOTO).
// URIs that the app opens are recorded and printed, not followed.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.Host
{
    public static class Settings
    {
        /// <summary>The installed app's package and version (as in src/Droid/AndroidManifest.xml).</summary>
        public const string PackageName = "com.talsavex.droid", VersionName = "1.0";

        public static string DeviceId => Environment.GetEnvironmentVariable("TALSAVEX_DEVICE_ID") ?? "standin-device";

        /// <summary>The GPS fix ("lat,lon"), or null when TALSAVEX_GPS is unset (no fix).</summary>
        public static double[] Gps
        {
            get
            {
                var v = Environment.GetEnvironmentVariable("TALSAVEX_GPS");
                if (string.IsNullOrWhiteSpace(v)) return null;
                var p = v.Split(',');
                return new[] { double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture) };
            }
        }

        /// <summary>The image file that the camera or the gallery returns, or null.</summary>
        public static string Photo => Environment.GetEnvironmentVariable("TALSAVEX_PHOTO");

        public static readonly List<string> OpenedUris = new List<string>();

        public static void Open(string uri)
        {
            lock (OpenedUris) OpenedUris.Add(uri);
            Log.Print("OPEN", uri);
        }
    }
}

// Stand-in of Mono.Android's Android.Graphics, Android.Net and Android.Media: only what the app
// calls. There is no image codec here: a Bitmap keeps its encoded file and the size read from the
// PNG or JPEG header; Compress writes the source bytes. MediaPlayer records and prints what plays.
using System;
using System.IO;

namespace Android.Graphics
{
    public struct Color
    {
    }

    public struct AndroidBitmapInfo
    {
        public uint Width;
        public uint Height;
    }

    public class Bitmap : Java.Lang.Object, IDisposable
    {
        readonly byte[] data;

        internal Bitmap(int width, int height, byte[] data) { Width = width; Height = height; this.data = data; }

        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }

        public AndroidBitmapInfo GetBitmapInfo() => new AndroidBitmapInfo { Width = (uint)Width, Height = (uint)Height };

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight, src.data);

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (data == null) return false;
            stream.Write(data, 0, data.Length);
            return true;
        }

        public void Recycle() => IsRecycled = true;
        public void Dispose() { }

        public enum CompressFormat { Jpeg = 0, Png = 1 }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public bool InPurgeable { get; set; }
        }

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new Bitmap(1, 1, null);

        /// <summary>Reads the image size from a PNG or JPEG file; null when the file is neither.</summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName)) return null;
            byte[] b = File.ReadAllBytes(pathName);
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return new Bitmap(BigEndian(b, 16, 4), BigEndian(b, 20, 4), b);
            for (int i = 2; b.Length > 1 && b[0] == 0xFF && b[1] == 0xD8 && i + 9 < b.Length;)
            {
                if (b[i] != 0xFF) return null;
                byte marker = b[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    return new Bitmap(BigEndian(b, i + 7, 2), BigEndian(b, i + 5, 2), b);
                i += 2 + BigEndian(b, i + 2, 2);
            }
            return null;
        }

        static int BigEndian(byte[] b, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = (v << 8) | b[at + i];
            return v;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android.Media
{
    public class AudioAttributes : Java.Lang.Object
    {
    }

    public class MediaPlayer : Java.Lang.Object
    {
        readonly int resid;
        MediaPlayer(int resid) { this.resid = resid; }

        /// <summary>What plays now (the raw resource id), or 0.</summary>
        public static int Playing { get; private set; }

        public bool Looping { get; set; }
        public bool IsPlaying => Playing == resid;

        public static MediaPlayer Create(Android.Content.Context context, int resid) => new MediaPlayer(resid);

        public void Start()
        {
            Playing = resid;
            Host.Log.Print("MEDIA", "playing raw 0x" + resid.ToString("x") + (Looping ? " (looping)" : ""));
        }

        public void Stop()
        {
            if (!IsPlaying) return;
            Playing = 0;
            Host.Log.Print("MEDIA", "stopped raw 0x" + resid.ToString("x"));
        }

        public void Release() => Stop();
    }
}

// Stand-in for Plugin.Media (CrossMedia): the camera and the gallery return a copy of the host's
// photo (Android.Host.Settings.Photo, TALSAVEX_PHOTO) in a new file; none set means the user
// cancelled (null). The photo is copied as it is, not resized.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Host;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Full, Medium, MaxWidthHeight }

    public enum CameraDevice { Rear, Front }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public bool SaveToAlbum { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public int CustomPhotoSize { get; set; } = 100;
        public PhotoSize PhotoSize { get; set; }
        public int? MaxWidthHeight { get; set; }
        public CameraDevice DefaultCamera { get; set; }
    }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
        public int CustomPhotoSize { get; set; } = 100;
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public static class CrossMedia
    {
        public static IMedia Current { get; } = new HostMedia();

        sealed class HostMedia : IMedia
        {
            public bool IsCameraAvailable => true;
            public bool IsTakePhotoSupported => true;
            public bool IsPickPhotoSupported => true;

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                return Task.FromResult(CopyPhoto("CAMERA", options?.Directory));
            }

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            {
                return Task.FromResult(CopyPhoto("GALLERY", "temp"));
            }

            static MediaFile CopyPhoto(string tag, string directory)
            {
                string source = Settings.Photo;
                if (string.IsNullOrEmpty(source))
                {
                    Log.Print(tag, "cancelled");
                    return null;
                }
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Pictures", directory ?? "");
                Directory.CreateDirectory(dir);
                string ext = Path.GetExtension(source);
                string name = "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
                string path = Path.Combine(dir, name + ext);
                for (int i = 1; File.Exists(path); i++) path = Path.Combine(dir, name + "_" + i + ext);
                File.Copy(source, path);
                Log.Print(tag, path);
                return new MediaFile(path);
            }
        }
    }
}

// Stand-in for Plugin.Media: the gallery hands back the image file named by HANGOVER_PHOTO and
// answers "cancelled" (null) when it is unset; the device has no camera.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Custom
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CustomPhotoSize { get; set; }

        public bool SaveMetaData { get; set; }
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }

        public bool SaveToAlbum { get; set; }

        public bool AllowCropping { get; set; }
    }

    public class MediaFile : IDisposable
    {
        readonly string path;

        public MediaFile(string path)
        {
            this.path = path;
        }

        // Each call opens a new stream, owned by the caller.
        public Stream GetStream()
        {
            return File.OpenRead(path);
        }

        // Nothing is held open between calls.
        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public class CrossMedia
    {
        public static CrossMedia Current { get; } = new CrossMedia();

        public bool IsPickPhotoSupported => true;

        public bool IsCameraAvailable => false;

        public bool IsTakePhotoSupported => false;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options)
        {
            string foto = Environment.GetEnvironmentVariable("HANGOVER_PHOTO");
            return Task.FromResult(string.IsNullOrEmpty(foto) ? null : new MediaFile(foto));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            throw new NotSupportedException("No camera available.");
        }
    }
}

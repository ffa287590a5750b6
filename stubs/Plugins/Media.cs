// Stand-in for Plugin.Media (+ .Abstractions): written from the app's calls; not the real package.
// There is no camera or gallery: taking or picking a photo returns the file at CrossMedia.PhotoPath
// (set by a test or host), or null, as when the user cancels, while it is unset.
using System;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        Medium,
        MaxWidthHeight
    }

    public enum CameraDevice
    {
        Rear,
        Front
    }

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
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class MediaPermissionException : Exception
    {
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
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();

        /// <summary>
        /// The photo the stand-in camera and gallery hand back; null means the user cancelled. A
        /// user on the text screen names it in JALREVO_PHOTO.
        /// </summary>
        public static string PhotoPath { get; set; } = Environment.GetEnvironmentVariable("JALREVO_PHOTO");
    }

    internal class MediaImplementation : IMedia
    {
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Photo());

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Photo());

        private static MediaFile Photo() => CrossMedia.PhotoPath == null ? null : new MediaFile(CrossMedia.PhotoPath);
    }
}

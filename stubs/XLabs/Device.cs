// Stand-in for XLabs.Platform (IDevice, AndroidDevice, IMediaPicker): a device whose camera writes a blank JPEG under the data folder.
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using XLabs.Platform.Services.Media;

namespace XLabs.Platform.Device
{
    public interface IDevice
    {
        IMediaPicker MediaPicker { get; }
    }

    public sealed class AndroidDevice : IDevice
    {
        public static IDevice CurrentDevice { get; } = new AndroidDevice();

        public IMediaPicker MediaPicker { get; } = new Camera();
    }
}

namespace XLabs.Platform.Services.Media
{
    public enum CameraDevice { Rear, Front }

    public class CameraMediaStorageOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public bool SaveMediaOnCapture { get; set; }
        public string Directory { get; set; }
        public string Name { get; set; }
        public int? MaxPixelDimension { get; set; }
        public int? PercentQuality { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;
        public string Path { get; }
    }

    public interface IMediaPicker
    {
        bool IsCameraAvailable { get; }
        Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options);
    }

    // The photo is Plugin.Media's: Forms.DataFolder/Directory/Name.jpg (640x480, within any MaxPixelDimension the app asks).
    sealed class Camera : IMediaPicker
    {
        /// <summary>
        /// Always true in this stub; XLabs reports whether the device actually has a camera.
        /// </summary>
        public bool IsCameraAvailable => true;

        public async Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options)
        {
            var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Directory = options.Directory, Name = options.Name });
            return new MediaFile(photo.Path);
        }
    }
}

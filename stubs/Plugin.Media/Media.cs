// Stand-in for Xam.Plugin.Media (CrossMedia): a camera that writes a blank 640x480 JPEG under the data folder.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using SkiaSharp;

namespace Plugin.Media.Abstractions
{
    public enum CameraDevice { Rear, Front }

    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;
        public string Path { get; }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new Camera();

        sealed class Camera : IMedia
        {
            public Task<bool> Initialize() => Task.FromResult(true);
            /// <summary>
            /// Fixed true in this stub; the plugin reports whether a camera is there.
            /// </summary>
            public bool IsCameraAvailable => true;
            public bool IsTakePhotoSupported => true;

            // The photo: Forms.DataFolder/Directory/Name.jpg (Name_1.jpg, ... when taken), a white 640x480 JPEG.
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                var folder = Path.Combine(Xamarin.Forms.Forms.DataFolder, options.Directory ?? "");
                Directory.CreateDirectory(folder);
                var path = Path.Combine(folder, options.Name + ".jpg");
                for (var i = 1; File.Exists(path); i++)
                    path = Path.Combine(folder, options.Name + "_" + i + ".jpg");
                // No camera opens here: a white JPEG is written at once, whereas the plugin shows
                // the camera and returns null on cancel.
                using (var bitmap = new SKBitmap(640, 480))
                {
                    bitmap.Erase(SKColors.White);
                    using (var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90))
                        File.WriteAllBytes(path, data.ToArray());
                }
                return Task.FromResult(new MediaFile(path));
            }
        }
    }
}

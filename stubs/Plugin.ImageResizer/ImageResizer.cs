// Stand-in for Plugin.ImageResizer (CrossImageResizer): resize keeping the aspect ratio, done by SkiaSharp.
using System;
using System.Threading.Tasks;
using SkiaSharp;

namespace Plugin.ImageResizer
{
    public static class CrossImageResizer
    {
        public static ImageResizer Current { get; } = new ImageResizer();
    }

    public sealed class ImageResizer
    {
        // Fits the image within width x height, as a JPEG. Completes at once (the app runs on one UI thread).
        public Task<byte[]> ResizeImageWithAspectRatioAsync(byte[] imageData, float width, float height)
        {
            using (var original = SKBitmap.Decode(imageData))
            {
                var scale = Math.Min(width / original.Width, height / original.Height);
                var info = new SKImageInfo(Math.Max(1, (int)Math.Round(original.Width * scale)), Math.Max(1, (int)Math.Round(original.Height * scale)));
                using (var resized = original.Resize(info, SKFilterQuality.High))
                using (var data = resized.Encode(SKEncodedImageFormat.Jpeg, 90))
                    return Task.FromResult(data.ToArray());
            }
        }
    }
}

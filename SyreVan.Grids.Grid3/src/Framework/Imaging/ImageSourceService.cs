/*
 * Does its bitmap work with SkiaSharp: it decodes the input bytes into bitmaps, draws on fresh
 * surfaces and returns each result as PNG bytes through Encode. Input that does not decode is
 * handed back as given instead of failing.
 */
using System;
using System.IO;
using SkiaSharp;
using SyreVan.Common;
using SyreVan.Grids.Storage;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Framework.Imaging
{
    /// <summary>
    /// The program's bitmap work: a user's default picture (initials on a coloured square), pictures put on a
    /// background colour or scaled down to a size limit, and telling pictures from other files.
    /// </summary>
    public sealed class ImageSourceService : IImageSourceService
    {
        private const int DefaultImageSize = 256;

        public DataSymbol CreateDefaultImage(Color background, Color foreground, string initials)
        {
            using var surface = SKSurface.Create(new SKImageInfo(DefaultImageSize, DefaultImageSize));
            surface.Canvas.Clear(ToSkColor(background));
            using (var font = new SKFont(SKTypeface.Default, DefaultImageSize / 2f))
            using (var paint = new SKPaint { Color = ToSkColor(foreground), IsAntialias = true })
            {
                font.MeasureText(initials, out var bounds, paint);
                // The font size of 128 is half the square. The measured bounds are relative to the
                // text origin, so subtracting their centre puts the text's box in the middle: MidX
                // 40 and MidY -45 draw the text at (88, 173).
                surface.Canvas.DrawText(initials, DefaultImageSize / 2f - bounds.MidX, DefaultImageSize / 2f - bounds.MidY, SKTextAlign.Left, font, paint);
            }
            using var image = surface.Snapshot();
            return new DataSymbol(Encode(image), initials + ".png");
        }

        public byte[] SetBackground(Color background, byte[] data)
        {
            using var bitmap = SKBitmap.Decode(data);
            if (bitmap == null)
                return data;

            using var surface = SKSurface.Create(new SKImageInfo(bitmap.Width, bitmap.Height));
            surface.Canvas.Clear(ToSkColor(background));
            // The picture is drawn at its own size over the cleared colour, so its transparent
            // parts show the background.
            surface.Canvas.DrawBitmap(bitmap, 0, 0);
            using var image = surface.Snapshot();
            return Encode(image);
        }

        public byte[] LimitBitmapSize(byte[] data, int maxImageSize = 500, bool applyDpiRatio = true)
        {
            using var bitmap = SKBitmap.Decode(data);
            if (bitmap == null || Math.Max(bitmap.Width, bitmap.Height) <= maxImageSize)
                return data;

            // Scales by the longer side: 1000×400 with a limit of 500 gives a scale of 0.5 and a
            // size of 500×200. The casts truncate, and Math.Max keeps a very thin picture at least
            // 1 pixel wide.
            double scale = (double)maxImageSize / Math.Max(bitmap.Width, bitmap.Height);
            var size = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
            using var scaled = bitmap.Resize(size, new SKSamplingOptions(SKFilterMode.Linear));
            using var image = SKImage.FromBitmap(scaled);
            return Encode(image);
        }

        public bool IsImage(Stream data)
        {
            // A codec is made only when the stream holds data in a format SkiaSharp recognises.
            using var codec = SKCodec.Create(data);
            return codec != null;
        }

        private static byte[] Encode(SKImage image)
        {
            using var encoded = image.Encode(SKEncodedImageFormat.Png, 100);
            return encoded.ToArray();
        }

        private static SKColor ToSkColor(Color color) => new SKColor(color.R, color.G, color.B, color.A);
    }
}

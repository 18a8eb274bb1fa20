/*
 * Image operations: default image creation from colours and initials, background replacement on
 * bytes, size limiting and image detection on streams.
 */
using SyreVan.Common;
using SyreVan.Symbols;
using System.IO;

namespace SyreVan.Grids.Storage
{
    public interface IImageSourceService
    {
        DataSymbol CreateDefaultImage(Color background, Color foreground, string initials);
        byte[] SetBackground(Color background, byte[] data);
        byte[] LimitBitmapSize(byte[] data, int maxImageSize = 500, bool applyDpiRatio = true);
        bool IsImage(Stream data);
    }
}

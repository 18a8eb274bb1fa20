// Stands in for the program's renderer of a command browser entry's preview (a WPF render of the live cell or
// workspace the entry creates, which the repository does not hold). It paints the preview's rectangle in the
// entry's background and border colours into a PNG image; the cell's content is not drawn.
using System;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Grids.Grid3.Modules.Windows.Command.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;

namespace SyreVan.Grids.Grid3.Rendering
{
    public sealed class CommandDefinitionThumbnailRenderer : ICommandDefinitionThumbnailFactory
    {
        public IPlatformImage Render(CommandDefinitionThumbnailViewModel vm, Size size, PlatformFlowDirection flowDirection)
        {
            int width = Math.Max(1, (int)Math.Round(size.Width)), height = Math.Max(1, (int)Math.Round(size.Height));
            var pixels = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var border = x == 0 || y == 0 || x == width - 1 || y == height - 1;
                    var color = border ? vm.BorderColor : vm.BackgroundColor;
                    int i = (y * width + x) * 4;
                    pixels[i] = color.R;
                    pixels[i + 1] = color.G;
                    pixels[i + 2] = color.B;
                    pixels[i + 3] = color.A;
                }
            return new PlatformImage(PngWriter.Write(pixels, width, height), width, height);
        }
    }
}

// Stands in for the program's grid thumbnail renderer (a WPF renderer of the grid's view, which the
// repository does not hold). It lays the grid's rows and columns out by their sizes, draws the grid's
// background and each visible cell's rectangle in the cell's colours through SyreVan.Drawing, and paints
// those rectangles into a PNG image. Captions and pictures are not drawn.
using System;
using System.Linq;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Rendering
{
    public sealed class GridThumbnailRenderer : IGridThumbnailRenderer
    {
        public byte[] Render(ISupportsThumbnailGeneration gridViewModel, bool showHiddenCells, int width, int height)
        {
            using (var context = new PlatformDrawingContext())
            {
                var background = gridViewModel.Background as SolidColorGridBackground;
                context.DrawRectangle(PlatformFactory.CreateSolidColorBrush(background?.Color ?? Colors.White), null, new Rect(0, 0, width, height));

                double[] columns = Offsets(gridViewModel.ColumnDefinitions.Select(c => ColumnRowSizeMetrics.GetMetric(c.Width)), width);
                double[] rows = Offsets(gridViewModel.RowDefinitions.Select(r => ColumnRowSizeMetrics.GetMetric(r.Height)), height);
                foreach (var cell in gridViewModel.VisibleCells.Where(c => showHiddenCells || c.IsVisible))
                {
                    int column = Math.Min(cell.Column, columns.Length - 1), row = Math.Min(cell.Row, rows.Length - 1);
                    int lastColumn = Math.Min(cell.Column + cell.ColumnSpan, columns.Length - 1), lastRow = Math.Min(cell.Row + cell.RowSpan, rows.Length - 1);
                    var style = cell.Content?.StyleContent;
                    var fill = PlatformFactory.CreateSolidColorBrush(style?.BackgroundColor ?? Colors.LightGray);
                    var border = PlatformFactory.CreatePen(PlatformFactory.CreateSolidColorBrush(style?.BorderColor ?? Colors.Black), 1);
                    context.DrawRectangle(fill, border, new Rect(columns[column] + 1, rows[row] + 1,
                        Math.Max(0, columns[lastColumn] - columns[column] - 2), Math.Max(0, rows[lastRow] - rows[row] - 2)));
                }
                return PngWriter.Write(Paint(context, width, height), width, height);
            }
        }

        public byte[] ConvertLibrarySymbolToBitmap(Color backgroundColor, ISymbol symbol, int width, int height)
        {
            using (var context = new PlatformDrawingContext())
            {
                context.DrawRectangle(PlatformFactory.CreateSolidColorBrush(backgroundColor), null, new Rect(0, 0, width, height));
                return PngWriter.Write(Paint(context, width, height), width, height);
            }
        }

        public void Dispose()
        {
        }

        /// <summary>The start of each row or column and the end of the last, splitting the length by the sizes' weights.</summary>
        private static double[] Offsets(System.Collections.Generic.IEnumerable<double> weights, double length)
        {
            var list = weights.ToList();
            if (list.Count == 0)
                list.Add(1);
            double total = list.Sum(), position = 0;
            var offsets = new double[list.Count + 1];
            for (int i = 0; i < list.Count; i++)
            {
                offsets[i] = position;
                position += length * list[i] / total;
            }
            offsets[list.Count] = length;
            return offsets;
        }

        /// <summary>Paints the recorded rectangles, fill then border, into RGBA pixels.</summary>
        private static byte[] Paint(PlatformDrawingContext context, int width, int height)
        {
            var pixels = new byte[width * height * 4];
            foreach (var command in context.Commands.Where(c => c.Kind == PlatformDrawingCommandKind.Rectangle))
            {
                var rect = command.Rect;
                int left = (int)Math.Round(rect.X), top = (int)Math.Round(rect.Y);
                int right = (int)Math.Round(rect.X + rect.Width), bottom = (int)Math.Round(rect.Y + rect.Height);
                if (command.Brush is PlatformSolidColorBrush brush)
                    Fill(pixels, width, height, left, top, right, bottom, brush.Color);
                if (command.Pen?.Brush is PlatformSolidColorBrush pen && command.Pen.Thickness > 0)
                {
                    int t = Math.Max(1, (int)Math.Round(command.Pen.Thickness));
                    Fill(pixels, width, height, left, top, right, top + t, pen.Color);
                    Fill(pixels, width, height, left, bottom - t, right, bottom, pen.Color);
                    Fill(pixels, width, height, left, top, left + t, bottom, pen.Color);
                    Fill(pixels, width, height, right - t, top, right, bottom, pen.Color);
                }
            }
            return pixels;
        }

        private static void Fill(byte[] pixels, int width, int height, int left, int top, int right, int bottom, Color color)
        {
            for (int y = Math.Max(0, top); y < Math.Min(height, bottom); y++)
                for (int x = Math.Max(0, left); x < Math.Min(width, right); x++)
                {
                    int i = (y * width + x) * 4, a = color.A;
                    pixels[i] = (byte)((color.R * a + pixels[i] * (255 - a)) / 255);
                    pixels[i + 1] = (byte)((color.G * a + pixels[i + 1] * (255 - a)) / 255);
                    pixels[i + 2] = (byte)((color.B * a + pixels[i + 2] * (255 - a)) / 255);
                    pixels[i + 3] = (byte)Math.Max(pixels[i + 3], a);
                }
        }
    }
}

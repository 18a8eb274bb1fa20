/*
 * Tests thumbnails of a grid: rendering one as a PNG from the grid's cells, and exporting
 * Sample.gridset to the older grid set format with a thumbnail for each grid. Both tests first
 * make Sample.gridset the current grid set.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Explorer;

namespace SyreVan.Grids.Grid3.Tests.Editing
{
    public class GridThumbnailTests
    {
        [Fact]
        public async Task AGridsThumbnailIsRenderedFromItsCells()
        {
            _ = ProgramFixture.Root;
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem("Sample.gridset"));
            using var gridSet = new GridSetViewModel(GridApp.CurrentGridSet);
            using var grid = gridSet.Grids.GetGrid("Start");

            // Renders the Start grid at 64 by 48 into PNG bytes. The first four bytes are checked
            // against the PNG file signature, and decoding the image confirms the requested size.
            Assert.True(GridThumbnailRenderingUtils.TryRenderThumbnail(grid, false, out var png, 64, 48));
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4).ToArray());
            var image = SyreVan.Drawing.PlatformFactory.CreateImage(new System.IO.MemoryStream(png));
            Assert.Equal((64, 48), (image.PixelWidth, image.PixelHeight));
        }

        [Fact]
        public async Task AGridSetExportedToTheOlderFormatKeepsItsGridsThumbnails()
        {
            _ = ProgramFixture.Root;
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem("Sample.gridset"));
            // Progress callbacks are ignored and the export cannot be cancelled.
            using var exported = GridSetWithThumbnails.Create(new GridSetItem("Sample.gridset"), _ => { }, CancellationToken.None);

            using var folder = exported.CreateGrid2GridSetWithThumbnails(_ => { });

            // The older-format archive keeps each grid's thumbnail as Grids/<grid>/thumbnail.jpg.
            Assert.NotNull(folder.GetEntry("Grids/Start/thumbnail.jpg"));
        }
    }
}

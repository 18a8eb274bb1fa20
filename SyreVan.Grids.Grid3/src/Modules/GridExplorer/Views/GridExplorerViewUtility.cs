/*
 * Computes item size, gap size and outer margin for the explorer panel from the panel's size. It
 * assumes four items across and three down, with each gap 0.2 of an item.
 */
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage;
using Size = SyreVan.Common.Size;
using Thickness = SyreVan.Common.Thickness;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.Views
{
    public static class GridExplorerViewUtility
    {
        public const double Spacing = 0.2;

        public static void GetMetrics(Size panelSize, out Size itemSize, out Size itemSpacing, out Thickness panelMargin)
        {
            // Calculate the size of each item in the explorer.
            var marginSizeFactor = PlatformUtility.PlatformType == PlatformType.Windows ? 0.5 : 1;
            double columns = 3 + (marginSizeFactor * 2);
            double rows = 2 + (marginSizeFactor * 2);
            double marginTotalX = Spacing * columns + 4; // 4 items
            double marginTotalY = Spacing * rows + 3; // 3 items
            double itemWidth = (1 / marginTotalX) * panelSize.Width;
            double itemHeight = (1 / marginTotalY) * panelSize.Height;

            itemSize = new Size(itemWidth, itemHeight);

            double spacingX = (Spacing / marginTotalX) * panelSize.Width;
            double spacingY = (Spacing / marginTotalY) * panelSize.Height;
            
            itemSpacing = new Size(spacingX, spacingY);

            var halfSpacing = itemSpacing;
            halfSpacing.Width *= marginSizeFactor;
            halfSpacing.Height *= marginSizeFactor;

            // Items, gaps and margins add up to the panel size. In the example, 4 × 208.3 + 3 ×
            // 41.7 + 2 × 20.8 = 1000.
            panelMargin = new Thickness(halfSpacing.Width, halfSpacing.Height, halfSpacing.Width, halfSpacing.Height);
        }
    }
}

/*
 * Renders a command definition thumbnail view model into an IPlatformImage at a given Size, taking
 * a PlatformFlowDirection for layout.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Symbols;
using SyreVan.Text.Grammar;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.DisplayObjectViewModels;
using SyreVan.Drawing;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.Services
{
  public interface ICommandDefinitionThumbnailFactory
  {
    IPlatformImage Render(CommandDefinitionThumbnailViewModel vm, Size size, PlatformFlowDirection flowDirection);
  }
}

/*
 * Exposes one read-only symbol, written with its fully qualified type name.
 */
using SyreVan.ComputerControl.Core.Sound;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage
{
  public interface ISwitchSymbolLiveCellViewModel
  {
    SyreVan.Symbols.ISymbol Symbol { get; }
  }
}

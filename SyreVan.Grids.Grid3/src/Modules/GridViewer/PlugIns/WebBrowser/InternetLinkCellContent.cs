/*
 * A grid cell that shows a hotspot's text with no image and keeps the hotspot available to the
 * code that handles the cell.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AutoContentCells;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  internal class InternetLinkCellContent : CellContentBase
  {
    private readonly HotSpot _element;

    public HotSpot Element => _element;

    public InternetLinkCellContent(HotSpot element)
      : base(element.Text, default(ISymbol))
    {
      _element = element;
    }
  }
}

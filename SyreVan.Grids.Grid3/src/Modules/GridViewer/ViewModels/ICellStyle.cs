/*
 * A cell's visual style as settable, change-notifying properties: tile, background, border and
 * font colours, font family and size, and background shape. FontSize is a double, so fractional
 * sizes are allowed.
 */
using System.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
  public interface ICellStyle : INotifyPropertyChanged
  {
    Color               TileColor                 { get; set; }
    Color               BackgroundColor                 { get; set; }
    Color               BorderColor               { get; set; }
    string              FontFamily                { get; set; }
    double              FontSize                  { get; set; }
    Color               FontColor                 { get; set; }
    CellBackgroundShape CellBackgroundShape       { get; set; }
  }
}

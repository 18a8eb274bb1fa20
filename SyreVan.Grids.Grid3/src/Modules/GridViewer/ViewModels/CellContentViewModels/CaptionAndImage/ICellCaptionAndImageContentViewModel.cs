/*
 * Describes a grid cell's content with change notification, disposal and an audio description. It
 * exposes Caption and ReadCaption, image and thumbnail as untyped objects, and flags for empty,
 * editable and hideable cells. The editable variant below adds a settable ImageSymbol.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using SyreVan.Grids.Grid3.Framework.Drawing;
using SyreVan.Grids.Grid3.Framework.Files;
using SyreVan.Grids.Grid3.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.Media;
using SyreVan.Grids.Storage.Grid3.AutoContent;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Media;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.Internal;
using SyreVan.Text.Grammar;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.DisplayObjectViewModels;
using SyreVan.Drawing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage
{
  public interface ICellCaptionAndImageContentViewModel : INotifyPropertyChanged, IDisposable, IHasAudioDescription
  {
    CaptionAndImageCellContent Model     { get; }
    string        ReadCaption { get; }
    string        Caption     { get; }
    /// <summary>
    /// CaptionRequiresRefresh pairs with CaptionRefreshInterval, an int whose unit the interface
    /// does not state.
    /// </summary>
    bool          CaptionRequiresRefresh  { get; }
    int           CaptionRefreshInterval { get; }
    object        Image       { get; }
    bool          IsEmpty     { get; }
    bool          IsEditable  { get; }
    bool          IsHideable  { get; }
    object ThumbnailObject    { get; }
  }

  /// <summary>
  /// Inherits every read-only member above and adds a single settable symbol.
  /// </summary>
  public interface ICellEditableImageContentViewModel : ICellCaptionAndImageContentViewModel
  {
    ISymbol        ImageSymbol { get; set; }
  }
}

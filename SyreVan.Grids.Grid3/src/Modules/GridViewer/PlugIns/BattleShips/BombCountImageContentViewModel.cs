/*
 * Shows the shots left as the volume of a bomb image in a live cell, and updates it from the
 * plug-in's BombsRemainingChanged event.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips;

public class BombCountImageContentViewModel : VolumeImageContentViewModel
{
  private readonly BattleShipsPlugIn _plugIn;

  public override ISymbol SourceImage => BattleShipsConstants.Symbols.Bomb;
  
  /// <summary>
  /// This is the factory registered for the bomb-count live cell. It takes the caption and image
  /// from the cell model when there is one, then wraps the content with the cell's style and
  /// commands under the bomb-count ID.
  /// </summary>
  public static readonly LiveCellFabrication<BattleShipsPlugIn> Create = (plugIn, parameters) =>
  {
    var content = new BombCountImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage);

    return new LiveCellContentViewModel(BattleShipsConstants.BombCountLiveCellID, null, null, parameters.Style, parameters.Commands, content);
  };

  public BombCountImageContentViewModel(BattleShipsPlugIn plugIn, CaptionAndImageCellContent? captionAndImageContent) : base(captionAndImageContent)
  {
    _plugIn = plugIn;

    // With no plug-in, no handler is attached and Volume keeps its default. The handler is
    // registered together with the delegate that detaches it.
    if (_plugIn is not null)
    {
      AddDisposableEventHandler(h => _plugIn.BombsRemainingChanged += h, h => _plugIn.BombsRemainingChanged -= h, OnBombCountChanged);

      Volume = _plugIn.BombsRemaining;
    }
  }

  private void OnBombCountChanged(Object? sender, EventArgs e)
  {
    Volume = _plugIn.BombsRemaining;
  }
}

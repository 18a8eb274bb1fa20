using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;

public partial class GridThumbnails
{
  /// <summary>
  /// On first use: a thumbnail for each grid of the grid set, a generator that renders them from frozen clones
  /// of the grids in the background, and handlers that follow the grid set's grids and the rendered thumbnails.
  /// Called under the thumbnails lock.
  /// </summary>
  private void EnsureInitialized()
  {
    if (_thumbnails != null)
    {
      return;
    }

    var grids = _gridSetViewModel.StorageGridSet.Grids.ToList();
    _thumbnails = grids.Select(_viewModelFabricator ?? DefaultFabrication).Sort().ToList();

    _gridThumbnailGenerator = AddDisposable(new GridThumbnailGenerator(name => _gridSetViewModel.Grids.GetGrid(name, AccessMode.ReadOnly)?.CreateFrozenClone()));
    AddDisposableEventHandler<EventHandler<GridThumbnailInfo>>(AddProcessedThumbnailHandler, RemoveProcessedThumbnailHandler, OnProcessedThumbnail);
    AddDisposableEventHandler<System.Collections.Specialized.NotifyCollectionChangedEventHandler>(AddGridsCollectionChangedHandler, RemoveGridsCollectionChangedHandler, HandleGridsCollectionChanged);
    _gridThumbnailGenerator.ScheduleRange(grids);
  }
}

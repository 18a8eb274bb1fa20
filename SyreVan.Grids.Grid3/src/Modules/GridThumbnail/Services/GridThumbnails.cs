/*
 * Keeps a sorted list of thumbnail view models in step with a grid set view model's grids and with
 * thumbnails from a GridThumbnailGenerator. Grid collection changes add and remove view models,
 * give new grids a Guid and schedule them for rendering. Each processed thumbnail goes to the view
 * model whose grid name matches. Reads, rebuilds and updates of the list all happen under one
 * lock.
 */
using System.Collections.Specialized;

using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Utils;


namespace SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;

public partial class GridThumbnails : DisposableBase
{
  private readonly GridSetViewModel _gridSetViewModel;
  /// <summary>
  /// Optional factory; when null, DefaultFabrication builds each view model from the grid and the
  /// grid set view model.
  /// </summary>
  private readonly Func<GridContainer, GridThumbnailViewModel> _viewModelFabricator;

  private GridThumbnailViewModel DefaultFabrication(GridContainer g)
  {
    return new GridThumbnailViewModel(g, _gridSetViewModel);
  }

  [CanBeNull] private List<GridThumbnailViewModel> _thumbnails;
  [CanBeNull] private GridThumbnailGenerator _gridThumbnailGenerator;
  public event EventHandler CollectionChanged;

  /// <summary>
  /// Does nothing while no generator exists.
  /// </summary>
  public void InvalidateThumbnails(IEnumerable<GridContainer> grids)
  {
    _gridThumbnailGenerator?.ScheduleRange(grids);
  }

  // https://learn.microsoft.com/en-us/dotnet/standard/threading/threads-and-threading#lock-statement-and-thread-safety
  private readonly object _thumbnailsLock = new();

  public GridThumbnails(GridSetViewModel gridSetViewModel, Func<GridContainer, GridThumbnailViewModel> viewModelFabricator = null)
  {
    _gridSetViewModel = gridSetViewModel;
    _viewModelFabricator = viewModelFabricator;
  }

  public List<GridThumbnailViewModel> GetThumbnails()
  {
    lock (_thumbnailsLock)
    {
      EnsureInitialized();
      // A copy, so callers can enumerate it while the list is replaced under the lock.
      return _thumbnails.ToList();
    }
  }

  private void HandleGridsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
  {
    lock (_thumbnailsLock)
    {
      // Either list can be null, for example on a reset or a pure removal, so each falls back to
      // an empty list.
      var newGrids = e.NewItems?.OfType<GridContainer>().ToList() ?? new List<GridContainer>();
      var removedGrids = e.OldItems?.OfType<GridContainer>().ToList() ?? new List<GridContainer>();

      var addedViewModels = newGrids
        .Select(_viewModelFabricator ?? DefaultFabrication)
        .ToList();

      var removedThumbnails =
        removedGrids.Any()
          ? _thumbnails.Where(t => removedGrids.Contains(t.Model)).ToList()
          : new List<GridThumbnailViewModel>();

      // ReSharper disable once InvertIf
      if (newGrids.Any())
      {
        foreach (var newGrid in newGrids)
        {
          newGrid.Grid.GenerateGuid(); // This only does something if the Grid doesn't already have a Guid
        }

        _gridThumbnailGenerator.ScheduleRange(newGrids);
      }

      // Rebuilt and re-sorted with no home grid first, so added thumbnails land in their sorted
      // place.
      _thumbnails = _thumbnails.Except(removedThumbnails).Concat(addedViewModels).Sort().ToList();
    }

    // Raised after the lock is released, so subscribers run without holding it.
    CollectionChanged?.Invoke(this, EventArgs.Empty);
  }

  private void OnProcessedThumbnail(object sender, GridThumbnailInfo thumbnailInfo)
  {
    lock (_thumbnailsLock)
    {
      // Matches by exact, case-sensitive name; a thumbnail for a grid no longer listed is dropped.
      var thumbnailViewModel = _thumbnails.FirstOrDefault(vm => vm.Model.Name == thumbnailInfo.GridName);

      if (thumbnailViewModel is null)
      {
        return;
      }

      thumbnailViewModel.UpdateThumbnail(thumbnailInfo);
    }
  }

  private void AddGridsCollectionChangedHandler(NotifyCollectionChangedEventHandler handler)
  {
    _gridSetViewModel.Grids.CollectionChanged += handler;
  }

  private void RemoveGridsCollectionChangedHandler(NotifyCollectionChangedEventHandler handler)
  {
    _gridSetViewModel.Grids.CollectionChanged -= handler;
  }

  private void AddProcessedThumbnailHandler(EventHandler<GridThumbnailInfo> handler)
  {
    _gridThumbnailGenerator.ProcessedThumbnail += handler;
  }

  private void RemoveProcessedThumbnailHandler(EventHandler<GridThumbnailInfo> handler)
  {
    _gridThumbnailGenerator.ProcessedThumbnail -= handler;
  }
}

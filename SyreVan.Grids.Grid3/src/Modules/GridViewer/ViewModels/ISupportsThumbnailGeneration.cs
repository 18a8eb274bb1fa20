/*
 * Adds a grid GUID string and a thumbnail path to the binding data.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
  public interface ISupportsThumbnailGeneration : IGridViewBindings, System.IDisposable
  {
    string GridGuid { get; }
    string ThumbnailPath { get; }
  }
}

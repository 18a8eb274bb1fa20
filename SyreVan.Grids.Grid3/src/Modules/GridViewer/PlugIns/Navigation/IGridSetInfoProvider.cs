/*
 * For a NavigationState, returns the grid's commands and whether that grid exists, and also
 * exposes the set, home and keyboard grid names.
 */
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Navigation
{
  public interface IGridSetInfoProvider
  {
    CommandCollection GetGridCommands(NavigationState state);

    bool GridExists(NavigationState state);

    string HomeGridName { get; }
    string GridSetName { get; }
    string KeyboardGridName { get; }
  }
}

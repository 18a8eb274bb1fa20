/*
 * Window content that switches grid by name within an execution context and returns a
 * CommandBatchModification.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels
{
  public interface IGridWindowContent : IWindowContent
  {
    CommandBatchModification ChangeGrid(string gridName, CommandExecutionContext context);
  }
}

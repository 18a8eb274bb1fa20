/*
 * Adds a CommandCollection for editing beside the inherited CommandsForExecute sequence.
 */
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands
{
  public interface IEditableCellCommandsContentViewModel : ICellCommandsContentViewModel
  {
    CommandCollection CommandsForEdit { get; }
  }
}

/*
 * A cell's commands with change notification: the stored CommandCollection as Model, and a
 * sequence of Command objects for execution.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands
{
  public interface ICellCommandsContentViewModel : INotifyPropertyChanged, IDisposable
  {
    CommandCollection Model { get; }
    IEnumerable<Command> CommandsForExecute { get; }
  }
}

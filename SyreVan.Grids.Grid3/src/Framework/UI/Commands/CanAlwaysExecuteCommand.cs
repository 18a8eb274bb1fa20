/*
 * Base for commands that are always enabled. CanExecuteChanged discards its handlers, since
 * CanExecute never changes.
 */
using System;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Framework.UI.Commands
{
	public abstract class CanAlwaysExecuteCommand : ICommand
	{
		public bool CanExecute(object parameter) => true;

		public event EventHandler CanExecuteChanged { add { } remove { } }

		public abstract void Execute(object parameter);
	}
}

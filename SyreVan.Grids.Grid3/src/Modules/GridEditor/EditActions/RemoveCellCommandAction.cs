/*
 * Removes every occurrence of one command from an observable command list. Undo restores the list
 * from a copy taken in the constructor. Both steps refresh auto-content paging when there is a
 * target.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;

public class RemoveCellCommandAction : GridEditAction
{
	private readonly ObservableCollection<Command> _commands;
	private readonly List<Command> _originalCommands;
	private readonly Command _removeCommand;

	public RemoveCellCommandAction(
		ObservableCollection<Command> commands,
		Command command)
	{
		_commands = commands;
		_removeCommand = command;
		// The copy is taken at construction, so undo restores the list as it was then, not as it
		// was at execute.
		_originalCommands = commands.ToList();
	}

	protected override void OnExecute()
	{
		for (var i = 0; i < _commands.Count; i++)
		{
			if (_commands[i] == _removeCommand)
				_commands.RemoveAt(i--);
		}

		Target?.AutoContentPaginators.InvalidateGridAutoContentCells();
	}

	protected override void OnUndo()
	{
		// Clearing and refilling keeps the same collection instance, so anything observing it sees
		// the change.
		_commands.Clear();
		foreach (var originalCommand in _originalCommands)
			_commands.Add(originalCommand);

		Target?.AutoContentPaginators.InvalidateGridAutoContentCells();
	}
}

/*
 * Combines several edit actions into one that executes, previews and undoes them together. Only
 * effective children run, in list order, and each one that runs is pushed on a stack, so undo
 * reverses them newest first. The group is effective when any child is. Executed and previewed
 * children are tracked on separate stacks, so a preview can be rolled back without touching real
 * executions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;

namespace SyreVan.Grids.Grid3.Framework.EditActions;

public class EditActionGroup<T> : EditAction<T>, IList<EditAction<T>>
{
	private readonly List<EditAction<T>> _editActions;

	private Stack<EditAction<T>> _executedActions = new Stack<EditAction<T>>();

	private Stack<EditAction<T>> _previewedActions = new Stack<EditAction<T>>();

	public EditActionGroup(IEnumerable<EditAction<T>> actions)
	{
		_editActions = actions.ToList();
	}

	public EditActionGroup()
	{
		_editActions = new List<EditAction<T>>();
	}

	public override bool IsEffective => _editActions.Any((EditAction<T> x) => x.IsEffective);

	protected override void OnExecute()
	{
		// Effectiveness is checked per child at execution time; a child that is not effective is
		// neither run nor recorded for undo.
		foreach (EditAction<T> item in _editActions.Where((EditAction<T> x) => x.IsEffective))
		{
			item.Execute(base.Target);
			_executedActions.Push(item);
		}
	}

	protected override void OnUndo()
	{
		// Draining the stack makes undo reverse the execution order and leaves nothing to be
		// undone twice.
		while (_executedActions.Any())
		{
			_executedActions.Pop().Undo();
		}
	}

	protected override void OnExecutePreview()
	{
		foreach (EditAction<T> item in _editActions.Where((EditAction<T> x) => x.IsEffective))
		{
			item.ExecutePreview(base.Target);
			_previewedActions.Push(item);
		}
	}

	protected override void OnUndoPreview()
	{
		while (_previewedActions.Any())
		{
			_previewedActions.Pop().UndoPreview();
		}
	}

	public void Add(EditAction<T> editAction)
	{
		Insert(_editActions.Count, editAction);
	}

	public int Count => _editActions.Count();

	public int IndexOf(EditAction<T> item)
	{
		return _editActions.IndexOf(item);
	}

	public void Insert(int index, EditAction<T> item)
	{
		_editActions.Insert(index, item);
		// A child that already ran before being added is recorded, so undoing the group also
		// undoes it.
		if (item.HasExecuted)
		{
			_executedActions.Push(item);
		}
		if (item.HasPreviewed)
		{
			_previewedActions.Push(item);
		}
	}

	public void RemoveAt(int index)
	{
		_editActions.RemoveAt(index);
	}

	public EditAction<T> this[int index]
	{
		get
		{
			return _editActions[index];
		}
		set
		{
			_editActions[index] = value;
		}
	}

	public void Clear()
	{
		_editActions.Clear();
	}

	public bool Contains(EditAction<T> item)
	{
		return _editActions.Contains(item);
	}

	public void CopyTo(EditAction<T>[] array, int arrayIndex)
	{
		_editActions.CopyTo(array, arrayIndex);
	}

	public bool IsReadOnly => false;

	public bool Remove(EditAction<T> item)
	{
		return _editActions.Remove(item);
	}

	public IEnumerator<EditAction<T>> GetEnumerator()
	{
		return _editActions.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}

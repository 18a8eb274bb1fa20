/*
 * Runs edit actions against a shared Target and keeps undo and redo history plus a save marker.
 * DoAction, UndoLastAction and RedoNextAction move actions between the two stacks and raise before
 * and after events around each step. Previews run outside the history. After each step, the
 * history-related properties are announced so bound UI can refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;

namespace SyreVan.Grids.Grid3.Framework.EditActions;

public class EditingContext<T> : ObservableBase, INotifyPropertyChanged
{
	private readonly Stack<EditAction<T>> _undoStack;

	private readonly Stack<EditAction<T>> _redoStack;

	/// <summary>
	/// Undo-stack depth at the last save; -1 once that saved state can no longer be reached by undo
	/// or redo.
	/// </summary>
	private int _stackSaveCounter;

	private bool _isDirty;

	public event EventHandler<EditActionEventArgs<T>> BeforeActionExecuted;

	public event EventHandler<EditActionEventArgs<T>> AfterActionExecuted;

	public bool IsExecutingPreview { get; private set; }

	private void RaiseBeforeActionExecuted(EditActionEventArgs<T> args)
	{
		this.BeforeActionExecuted?.Invoke(this, args);
	}

	private void RaiseAfterActionExecuted(EditActionEventArgs<T> args)
	{
		// These flags are computed from the stacks, so raising them here covers every change the
		// step made.
		NotifyOfPropertyChange("HasActionsToUndo");
		NotifyOfPropertyChange("HasActionsToRedo");
		NotifyOfPropertyChange("HasUnsavedChanges");
		this.AfterActionExecuted?.Invoke(this, args);
	}

	/// <summary>
	/// Drops the newest undo entry without undoing it; Pop throws on an empty stack.
	/// </summary>
	public void RemoveLastUndoAction()
	{
		_undoStack.Pop();
		NotifyOfPropertyChange("HasActionsToUndo");
	}

	public T Target { get; set; }

	public bool HasActionsToUndo => _undoStack.Any();

	public bool HasActionsToRedo => _redoStack.Any();

	/// <summary>
	/// Changes count as unsaved when the undo depth differs from the saved depth; at the saved
	/// depth the explicit dirty flag decides, which covers changes made outside the history.
	/// </summary>
	public bool HasUnsavedChanges
	{
		get
		{
			if (_stackSaveCounter == _undoStack.Count)
			{
				return _isDirty;
			}
			return true;
		}
		set
		{
			_isDirty = value;
			NotifyOfPropertyChange("HasUnsavedChanges");
		}
	}

	public void Saved()
	{
		_stackSaveCounter = _undoStack.Count;
		HasUnsavedChanges = false;
	}

	public EditingContext()
	{
		_undoStack = new Stack<EditAction<T>>();
		_redoStack = new Stack<EditAction<T>>();
		_stackSaveCounter = 0;
	}

	/// <summary>
	/// Previews are not recorded on either stack; IsExecutingPreview stays true across both events
	/// so handlers can tell previews apart.
	/// </summary>
	public void DoPreview(EditAction<T> previewAction)
	{
		EditActionEventArgs<T> args = new EditActionEventArgs<T>(previewAction, undoAction: false, isPreview: true);
		IsExecutingPreview = true;
		RaiseBeforeActionExecuted(args);
		previewAction.ExecutePreview(Target);
		RaiseAfterActionExecuted(args);
		IsExecutingPreview = false;
	}

	public void UndoPreview(EditAction<T> previewAction)
	{
		EditActionEventArgs<T> args = new EditActionEventArgs<T>(previewAction, undoAction: false, isPreview: true);
		IsExecutingPreview = true;
		RaiseBeforeActionExecuted(args);
		previewAction.UndoPreview();
		RaiseAfterActionExecuted(args);
		IsExecutingPreview = false;
	}

	public void DoAction(EditAction<T> editAction)
	{
		// Actions that would change nothing are skipped entirely: no events, no history, and the
		// redo stack is kept.
		if (editAction.IsEffective)
		{
			EditActionEventArgs<T> args = new EditActionEventArgs<T>(editAction, undoAction: false, isPreview: false);
			RaiseBeforeActionExecuted(args);
			try
			{
				editAction.Execute(Target);
			}
			catch
			{
				// An action that fails still ends what its start began (the editor's held-back selection events).
				RaiseAfterActionExecuted(args);
				throw;
			}
			_undoStack.Push(editAction);
			// A new action starts a new branch, so previously undone actions can no longer be
			// redone.
			_redoStack.Clear();
			// Saved at depth 3, then two undos and two new actions: the depth is 3 again but the
			// state differs, so the marker is set to -1.
			if (_undoStack.Count == _stackSaveCounter)
			{
				_stackSaveCounter = -1;
			}
			RaiseAfterActionExecuted(args);
		}
	}

	public void UndoLastAction()
	{
		if (_undoStack.Any())
		{
			EditAction<T> editAction = _undoStack.Pop();
			EditActionEventArgs<T> args = new EditActionEventArgs<T>(editAction, undoAction: true, isPreview: false);
			RaiseBeforeActionExecuted(args);
			editAction.Undo();
			_redoStack.Push(editAction);
			RaiseAfterActionExecuted(args);
		}
	}

	public void RedoNextAction()
	{
		// Callers should check HasActionsToRedo first, since Pop throws on an empty redo stack.
		EditAction<T> editAction = _redoStack.Pop();
		EditActionEventArgs<T> args = new EditActionEventArgs<T>(editAction, undoAction: false, isPreview: false);
		RaiseBeforeActionExecuted(args);
		editAction.Execute(Target);
		_undoStack.Push(editAction);
		RaiseAfterActionExecuted(args);
	}

	public EditAction<T> PeekLastAction()
	{
		// Returns null rather than throwing when there is nothing to undo.
		if (_undoStack.Count != 0)
		{
			return _undoStack.Peek();
		}
		return null;
	}
}

/*
 * Runs the grouped actions, then refreshes the programmatic caption of every cell in SelectedCells
 * and keeps the returned actions. Undo reverses those caption actions first, then the group. A
 * disabling token from the supplied source, if there is one, is held around each refresh and each
 * caption undo.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Common;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;

public class ProgrammaticCaptionEditActionGroup : GridEditActionGroup
{
	private readonly DisablingTokenSource _disablingTokenSource;
	private readonly List<EditAction<CellContentViewModel>> _captionActions;
	public ProgrammaticCaptionEditActionGroup(IEnumerable<EditAction<IGridViewModel>> actions, DisablingTokenSource disablingTokenSource) : base(actions)
	{
		_disablingTokenSource = disablingTokenSource;
		_captionActions = new List<EditAction<CellContentViewModel>>();
	}
	protected override void OnExecute()
	{
		base.OnExecute();
		// Clearing the list stops a repeated execute from adding caption actions on top of the
		// earlier ones.
		_captionActions.Clear();
		if (SelectedCells != null)
		{
			_captionActions.AddRange(SelectedCells.Keys.SelectMany(c =>
			{
				using (_disablingTokenSource?.GetDisablingToken())
					return c.RefreshProgrammaticCaption();
			}));
		}
	}

	protected override void OnUndo()
	{
		foreach (var action in _captionActions)
		{
			using (_disablingTokenSource?.GetDisablingToken())
				action.Undo();
		}
		base.OnUndo();
	}
}

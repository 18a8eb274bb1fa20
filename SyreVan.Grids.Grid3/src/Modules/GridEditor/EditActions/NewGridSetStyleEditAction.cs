/*
 * Adds a new grid-set style to the target grid set and fills in its colours, background shape and
 * font from the first selected cell's style content wherever those values are set. It then
 * switches the given cell styles to the new style through one grouped action and passes the new
 * style to the callback. Undo reverses the grouped change if it ran, removes the style and passes
 * the callback the style stored under the key given at construction. Execute must run before undo,
 * because undo reads the group that execute builds.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Storage.Grid3.Styles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;

// Creates a new GridSetStyleViewModel using the current properties for style overrides
// ReSharper disable once InconsistentNaming
internal class NewGridSetStyleEditAction : GridEditAction
{
	/// <summary>
	/// Key that undo looks up in GridSetStyles to restore the earlier selection.
	/// </summary>
	private readonly string _selectedStyleKey;
	private readonly GridSetStyleViewModel _newCellStyle;
	private readonly Action<GridSetStyleViewModel> _setSelectedStyleCallback;
	private readonly List<CellStyleContentViewModel> _selectedCellStyles;
	private readonly List<EditableCellViewModel> _selectedCells;
	private EditAction<IGridViewModel> _changeStyleAction;

	public override IEnumerable<string> InvalidatedThumbnails => Enumerable.Empty<string>();

	public NewGridSetStyleEditAction(
		string selectedStyleKey,
		GridSetStyle newCellStyle,
		List<CellStyleContentViewModel> selectedCellStyles,
		Action<GridSetStyleViewModel> setSelectedStyleCallback,
		List<EditableCellViewModel> selectedCells)
	{
		_selectedStyleKey = selectedStyleKey;
		// The storage style is wrapped once, so the same view-model instance is added on execute
		// and removed on undo.
		_newCellStyle = new GridSetStyleViewModel(newCellStyle);
		_setSelectedStyleCallback = setSelectedStyleCallback;
		_selectedCells = selectedCells;
		_selectedCellStyles = selectedCellStyles;
	}

	protected override void OnExecute()
	{
		Target.GridSet.GridSetStyles.Add(_newCellStyle);

		// Only the first selected cell supplies values; with no selected cells the style keeps
		// what the constructor argument held.
		var firstSelectedCell = _selectedCells.FirstOrDefault();
		if (firstSelectedCell is not null)
		{
			var styleContent = firstSelectedCell.Content.StyleContent.Model;
			// Each property is copied only when the cell's content has a value, so unset
			// properties keep the new style's own values.
			if (styleContent.BackColour.HasValue)
			{
				_newCellStyle.BackgroundColor = styleContent.BackColour.Value;
			}
			if (styleContent.BackgroundShape.HasValue)
			{
				_newCellStyle.CellBackgroundShape = styleContent.BackgroundShape.Value;
			}
			if (styleContent.BorderColour.HasValue)
			{
				_newCellStyle.BorderColor = styleContent.BorderColour.Value;
			}
			if (styleContent.FontColour.HasValue)
			{
				_newCellStyle.FontColor = styleContent.FontColour.Value;
			}
			if (styleContent.FontName != null)
			{
				_newCellStyle.FontFamily = styleContent.FontName;
			}
			if (styleContent.FontSize.HasValue)
			{
				_newCellStyle.FontSize = styleContent.FontSize.Value;
			}
			if (styleContent.TileColour.HasValue)
			{
				_newCellStyle.TileColor = styleContent.TileColour.Value;
			}
		}

		// Builds one ChangeCellStyleEditAction per selected cell style, and the group runs only
		// when it reports IsEffective; undo checks HasExecuted before undoing it.
		_changeStyleAction = new GridEditActionGroup(_selectedCellStyles.Select(s => new ChangeCellStyleEditAction(s, _newCellStyle)) );
		if (_changeStyleAction.IsEffective)
		{
			_changeStyleAction.Execute(Target);
		}

		_setSelectedStyleCallback(_newCellStyle);
	}

	protected override void OnUndo()
	{
		if (_changeStyleAction.HasExecuted)
		{
			_changeStyleAction.Undo();
		}

		Target.GridSet.GridSetStyles.Remove(_newCellStyle);
		// The style is removed first, so the key lookup returns the style that was selected before
		// this action.
		_setSelectedStyleCallback(Target.GridSet.GridSetStyles[_selectedStyleKey]);
	}
}

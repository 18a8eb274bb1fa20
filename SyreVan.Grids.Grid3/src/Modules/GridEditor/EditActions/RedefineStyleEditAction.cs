/*
 * Moves per-cell overrides back into the shared style, but only when every given cell style is
 * based on one and the same style. For each of seven properties, if every cell overrides it with
 * the same value, the group sets that value on the base style and then clears each cell's
 * override. Execute records the names of grids whose cells use the style as invalidated
 * thumbnails, runs the group and marks the stored cell styles dirty.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;

// ReSharper disable once InconsistentNaming
internal class RedefineStyleEditAction : GridEditActionGroup
{
	/// <summary>
	/// Stays null when the cell styles do not share exactly one base style, and in that case no
	/// actions are added.
	/// </summary>
	private readonly GridSetStyleViewModel _style;
	private List<string> _invalidatedThumbnails;
	public override IEnumerable<string> InvalidatedThumbnails => _invalidatedThumbnails;

	// ReSharper disable once InconsistentNaming
	public RedefineStyleEditAction([NotNull] IEnumerable<CellStyleContentViewModel> cellStyles)
	{
		var distinctStyles = cellStyles.Select(x => x.BasedOnCellStyle).Distinct().ToList();
		// Example: cells based on two different styles give a count of 2, so the constructor
		// returns with an empty group.
		if (distinctStyles.Count != 1) return;

		_style = distinctStyles.Single();

		AddRedefineActions(
			cellStyles,
			x => x.BackgroundColor,
			x =>  new CellStyleBackgroundColorClearOverrideEditAction(x),
			x => new ChangeCellBackgroundColorAction(x.BasedOnCellStyle, x.BackgroundColor)
		);
		AddRedefineActions(
			cellStyles,
			x => x.TileColor,
			x =>  new CellStyleTileColorClearOverrideEditAction(x),
			x => new ChangeCellTileColorAction(x.BasedOnCellStyle, x.TileColor)
		);
		AddRedefineActions(cellStyles
			, x => x.BorderColor,
			x =>  new CellStyleBorderColorClearOverrideEditAction(x),
			x => new CellStyleBorderColorEditAction(x.BasedOnCellStyle, x.BorderColor)
		);
		AddRedefineActions(cellStyles,
			x => x.CellBackgroundShape,
			x =>  new CellStyleCellBackgroundShapeClearOverrideEditAction(x),
			x => new CellStyleCellBackgroundShapeEditAction(x.BasedOnCellStyle, x.CellBackgroundShape)
		);
		AddRedefineActions(cellStyles,
			x => x.FontColor,
			x =>  new CellStyleFontColorClearOverrideEditAction(x),
			x => new ChangeCellFontColorAction(x.BasedOnCellStyle, x.FontColor)
		);
		AddRedefineActions(cellStyles, x => x.FontFamily,
			x =>  new CellStyleFontFamilyClearOverrideEditAction(x),
			x => new CellStyleFontFamilyEditAction(x.BasedOnCellStyle, x.FontFamily)
		);
		AddRedefineActions(cellStyles,
			x => x.FontSize,
			x =>  new CellStyleFontSizeClearOverrideEditAction(x),
			x => new CellStyleFontSizeEditAction(x.BasedOnCellStyle, x.FontSize)
		);
	}

	private void AddRedefineActions(IEnumerable<CellStyleContentViewModel> cellStyles, Func<CellStyleContentViewModel, object> getProperty, Func<CellStyleContentViewModel, CellStylePropertyClearOverrideEditAction> createClearOverrideAction, Func<CellStyleContentViewModel, CellStylePropertyEditAction> createSetPropertyAction)
	{
		// Example: three cell styles overriding font size with 14, 14 and 14 add one set action
		// for 14 plus three clears; if one of them holds 12 instead, Distinct counts 2 and nothing
		// is added for font size. A clear action is built per cell here only to read IsOverride.
		if (cellStyles.All(x => createClearOverrideAction(x).IsOverride) &&
		    cellStyles.Select(getProperty).Distinct().Count() == 1)
		{
			// Taking the value from the first cell style is enough because every value was just
			// shown to be equal.
			Add(createSetPropertyAction(cellStyles.First()));
			foreach (var cellStyle in cellStyles)
			{
				Add(createClearOverrideAction(cellStyle));
			}
		}
	}

	protected override void OnExecute()
	{
		// The affected grids are collected before the group runs.
		_invalidatedThumbnails = ReplaceGridSetStyleEditAction.GetCellsBasedOnStyle(Target.GridSet, _style).Select(c => c.Grid.Name).Distinct().ToList();
		base.OnExecute();
		Target.GridSet.StorageGridSet.CellStyles.Styles.IsDirty = true;
	}
}

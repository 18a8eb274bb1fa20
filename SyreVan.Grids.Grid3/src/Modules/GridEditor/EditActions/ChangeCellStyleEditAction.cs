/*
 * Rebases a cell style onto another GridSetStyleViewModel and clears its overrides. Undo restores
 * the old base and copies the saved properties back.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
  internal class ChangeCellStyleEditAction : GridEditAction
  {
    private readonly CellStyleContentViewModel _cellStyle;
    private readonly CellStyleContentViewModel _copyOfOldValue;
    private readonly GridSetStyleViewModel _newValue;
    private readonly bool _isEffective;

    public ChangeCellStyleEditAction(CellStyleContentViewModel cellStyle, GridSetStyleViewModel value)
    {
      // If the style is already based on the target and has no overrides, the constructor returns
      // early with IsEffective false and leaves the other fields unset.
      if (cellStyle.BasedOnCellStyle == value && !cellStyle.HasOverrides)
      {
        _isEffective = false;
        return;
      }

      _cellStyle = cellStyle;
      // The snapshot is a separate view model with the same base and a fresh StyleCellContent.
      // CopyPropertiesTo fills it with the current values, so later changes to the live style do
      // not affect it.
      _copyOfOldValue = new CellStyleContentViewModel(cellStyle.BasedOnCellStyle, new StyleCellContent());
      cellStyle.CopyPropertiesTo(_copyOfOldValue);
      _newValue = value;
      _isEffective = true;
    }

    protected override void OnExecute()
    {
      _cellStyle.BasedOnCellStyle = _newValue;
      _cellStyle.ClearOverrides();
    }

    protected override void OnUndo()
    {
      // The base is restored before the properties are copied back, matching the order in which
      // the snapshot was built.
      _cellStyle.BasedOnCellStyle = _copyOfOldValue.BasedOnCellStyle;
      _copyOfOldValue.CopyPropertiesTo(_cellStyle);
    }

    /// <summary>
    /// Overridden to return whether the cell style is effective (not based on IsOverride).
    /// </summary>
    /// <seealso cref="GridEditAction.IsEffective" />
    public override bool IsEffective => _isEffective;
  }
}

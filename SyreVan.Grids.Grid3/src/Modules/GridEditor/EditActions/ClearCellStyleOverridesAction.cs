/*
 * Groups clear-override actions for seven style properties. Only those whose override flag is set
 * at construction are added. Each member captures its property's current value when built, so
 * undoing the group restores the overridden values.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class ClearCellStyleOverridesAction : GridEditActionGroup
    {
        public ClearCellStyleOverridesAction(CellStyleContentViewModel cellStyle)
        {
            var allOverrideActions = new List<CellStylePropertyClearOverrideEditAction>
            {
                new CellStyleBackgroundColorClearOverrideEditAction(cellStyle),
                new CellStyleTileColorClearOverrideEditAction(cellStyle),
                new CellStyleBorderColorClearOverrideEditAction(cellStyle),
                new CellStyleCellBackgroundShapeClearOverrideEditAction(cellStyle),
                new CellStyleFontColorClearOverrideEditAction(cellStyle),
                new CellStyleFontFamilyClearOverrideEditAction(cellStyle),
                new CellStyleFontSizeClearOverrideEditAction(cellStyle)
            };

            // This filter reads IsOverride from outside the action classes, which its internal
            // access allows.
            foreach (var action in allOverrideActions.Where(action => action.IsOverride))
                Add(action);
        }
    }
}

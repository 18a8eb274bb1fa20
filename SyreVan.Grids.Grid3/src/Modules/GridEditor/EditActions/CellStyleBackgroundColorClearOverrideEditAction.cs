/*
 * Clear-override action for the background colour. It binds the base class's IsOverride and Value
 * to the cell style's IsBackgroundColorOverride and BackgroundColor. Executing turns the flag off,
 * and undo writes back the colour captured at construction and turns the flag on again.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleBackgroundColorClearOverrideEditAction : CellStylePropertyClearOverrideEditAction
    {
        public CellStyleBackgroundColorClearOverrideEditAction(CellStyleContentViewModel cellStyle)
            : base(cellStyle)
        {
        }

        internal override bool IsOverride
        {
            get => CellStyle.IsBackgroundColorOverride;
            set => CellStyle.IsBackgroundColorOverride = value;
        }

        protected override object Value
        {
            get => CellStyle.BackgroundColor;
            set => CellStyle.BackgroundColor = (Color)value;
        }
    }
}

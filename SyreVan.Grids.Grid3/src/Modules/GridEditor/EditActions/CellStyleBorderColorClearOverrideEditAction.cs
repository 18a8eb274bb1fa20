/*
 * Clear-override action for the border colour. It maps IsOverride to IsBorderColorOverride and
 * Value to BorderColor, so executing drops the override and undo restores the colour captured at
 * construction before setting the flag again.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleBorderColorClearOverrideEditAction : CellStylePropertyClearOverrideEditAction
    {
        public CellStyleBorderColorClearOverrideEditAction(CellStyleContentViewModel cellStyle)
            : base(cellStyle)
        {
        }

        internal override bool IsOverride
        {
            get => CellStyle.IsBorderColorOverride;
            set => CellStyle.IsBorderColorOverride = value;
        }

        protected override object Value
        {
            get => CellStyle.BorderColor;
            set => CellStyle.BorderColor = (Color)value;
        }
    }
}

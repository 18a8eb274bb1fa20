/*
 * Sets a cell style's font size through CellStylePropertyEditAction. The flag is used only for a
 * CellStyleContentViewModel. Sizes are compared with exact double equality, so 12.0 against 12.0
 * counts as no change.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleFontSizeEditAction : CellStylePropertyEditAction
    {
        public CellStyleFontSizeEditAction(ICellStyle cellStyle, double value)
            : base(cellStyle, value)
        {
        }

        protected override bool IsOverride
        {
            get => CellStyle is CellStyleContentViewModel cell && cell.IsFontSizeOverride;
            set
            {
                if (CellStyle is CellStyleContentViewModel cell)
                    cell.IsFontSizeOverride = value;
            }
        }

        protected override object Value
        {
            get => CellStyle.FontSize;
            set => CellStyle.FontSize = (double)value;
        }
    }
}

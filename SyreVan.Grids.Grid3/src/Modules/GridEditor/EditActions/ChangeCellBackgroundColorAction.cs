/*
 * Sets a cell style's background colour through CellStylePropertyEditAction. The
 * IsBackgroundColorOverride flag is read and written only for a CellStyleContentViewModel. Any
 * other ICellStyle reports no override and has only BackgroundColor changed and restored.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeCellBackgroundColorAction : CellStylePropertyEditAction
    {
        public ChangeCellBackgroundColorAction(ICellStyle cellStyle, Color value)
            : base(cellStyle, value)
        {
        }

        protected override bool IsOverride
        {
            get => CellStyle is CellStyleContentViewModel cell && cell.IsBackgroundColorOverride;
            set
            {
                if (CellStyle is CellStyleContentViewModel cell)
                    cell.IsBackgroundColorOverride = value;
            }
        }

        protected override object Value
        {
            get => CellStyle.BackgroundColor;
            set => CellStyle.BackgroundColor = (Color)value;
        }
    }
}

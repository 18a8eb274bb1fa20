/*
 * Sets a cell style's font colour through CellStylePropertyEditAction. The IsFontColorOverride
 * flag applies only to a CellStyleContentViewModel, and other ICellStyle types have only FontColor
 * changed and restored.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class ChangeCellFontColorAction : CellStylePropertyEditAction
    {
        public ChangeCellFontColorAction(ICellStyle cellStyle, Color value)
            : base(cellStyle, value)
        {
        }

        protected override bool IsOverride
        {
            get => CellStyle is CellStyleContentViewModel cell && cell.IsFontColorOverride;
            set
            {
                if (CellStyle is CellStyleContentViewModel cell)
                    cell.IsFontColorOverride = value;
            }
        }

        protected override object Value
        {
            get => CellStyle.FontColor;
            set => CellStyle.FontColor = (Color)value;
        }
    }
}

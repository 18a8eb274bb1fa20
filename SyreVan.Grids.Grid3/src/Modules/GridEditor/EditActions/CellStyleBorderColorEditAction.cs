/*
 * Sets a cell style's border colour through CellStylePropertyEditAction. The override flag exists
 * only on CellStyleContentViewModel. For any other ICellStyle, the getter reads false and the
 * setter does nothing, so only the colour itself is changed and undone.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleBorderColorEditAction : CellStylePropertyEditAction
    {
        public CellStyleBorderColorEditAction(ICellStyle cellStyle, Color value)
            : base(cellStyle, value)
        {
        }

        protected override bool IsOverride
        {
            get => CellStyle is CellStyleContentViewModel cell && cell.IsBorderColorOverride;
            set
            {
                if (CellStyle is CellStyleContentViewModel cell)
                    cell.IsBorderColorOverride = value;
            }
        }

        protected override object Value
        {
            get => CellStyle.BorderColor;
            set => CellStyle.BorderColor = (Color)value;
        }
    }
}

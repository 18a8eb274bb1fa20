/*
 * Changes the tile colour of any ICellStyle through the base property-edit action, which is given
 * the new colour when the action is constructed.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class ChangeCellTileColorAction : CellStylePropertyEditAction
    {
        public ChangeCellTileColorAction(ICellStyle cellStyle, Color value)
            : base(cellStyle, value)
        {
        }

        protected override bool IsOverride
        {
            // Only a CellStyleContentViewModel has an override flag. For any other ICellStyle this
            // getter returns false and the setter below does nothing, so only the colour changes.
            get => CellStyle is CellStyleContentViewModel cell && cell.IsTileColorOverride;
            set
            {
                if (CellStyle is CellStyleContentViewModel cell)
                    cell.IsTileColorOverride = value;
            }
        }

        protected override object Value
        {
            get => CellStyle.TileColor;
            set => CellStyle.TileColor = (Color)value;
        }
    }
}

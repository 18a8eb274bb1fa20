/*
 * Adapts the generic clear-override edit action to a cell style's tile colour, mapping the base
 * class's override flag and boxed value onto the view model's matching properties.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleTileColorClearOverrideEditAction : CellStylePropertyClearOverrideEditAction
    {
        public CellStyleTileColorClearOverrideEditAction(CellStyleContentViewModel cellStyle)
            : base(cellStyle)
        {
        }

        internal override bool IsOverride
        {
            get => CellStyle.IsTileColorOverride;
            set => CellStyle.IsTileColorOverride = value;
        }

        protected override object Value
        {
            get => CellStyle.TileColor;
            // The boxed value is cast back to Color, so passing any other type throws
            // InvalidCastException.
            set => CellStyle.TileColor = (Color)value;
        }
    }
}

/*
 * Clear-override action for the cell background shape. It maps IsOverride to
 * IsCellBackgroundShapeOverride and Value to CellBackgroundShape. The shape is stored as object by
 * the base class and cast back to the storage enum when undo restores it.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Annotations;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleCellBackgroundShapeClearOverrideEditAction : CellStylePropertyClearOverrideEditAction
    {
        public CellStyleCellBackgroundShapeClearOverrideEditAction(CellStyleContentViewModel cellStyle)
            : base(cellStyle)
        {
        }

        internal override bool IsOverride
        {
            get => CellStyle.IsCellBackgroundShapeOverride;
            set => CellStyle.IsCellBackgroundShapeOverride = value;
        }

        protected override object Value
        {
            get => CellStyle.CellBackgroundShape;
            set => CellStyle.CellBackgroundShape = (Storage.Grid3.Styles.CellBackgroundShape)value;
        }
    }
}

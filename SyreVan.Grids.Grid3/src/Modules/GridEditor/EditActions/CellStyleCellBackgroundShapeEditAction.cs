/*
 * Sets a cell style's background shape through CellStylePropertyEditAction. The override flag is
 * read and written only when the style is a CellStyleContentViewModel, and other ICellStyle types
 * only have the shape value changed.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Annotations;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleCellBackgroundShapeEditAction : CellStylePropertyEditAction
    {
        public CellStyleCellBackgroundShapeEditAction(ICellStyle cellStyle, Storage.Grid3.Styles.CellBackgroundShape value)
            : base(cellStyle, value)
        {
        }

        protected override bool IsOverride
        {
            get => CellStyle is CellStyleContentViewModel cell && cell.IsCellBackgroundShapeOverride;
            set
            {
                if (CellStyle is CellStyleContentViewModel cell)
                    cell.IsCellBackgroundShapeOverride = value;
            }
        }

        protected override object Value
        {
            get => CellStyle.CellBackgroundShape;
            // The base class holds the old and new shapes as boxed enums. Equals on boxed enums
            // compares their values, so choosing the shape already in effect leaves the override
            // off.
            set => CellStyle.CellBackgroundShape = (Storage.Grid3.Styles.CellBackgroundShape)value;
        }
    }
}

/*
 * Sets a cell style's font family through CellStylePropertyEditAction. The override flag is
 * touched only for a CellStyleContentViewModel. Family names are compared by string Equals, so an
 * identical name leaves the override flag off when executed.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleFontFamilyEditAction : CellStylePropertyEditAction
    {
        public CellStyleFontFamilyEditAction(ICellStyle cellStyle, string value)
            : base(cellStyle, value)
        {
        }

        protected override bool IsOverride
        {
            get => CellStyle is CellStyleContentViewModel cell && cell.IsFontFamilyOverride;
            set
            {
                if (CellStyle is CellStyleContentViewModel cell)
                    cell.IsFontFamilyOverride = value;
            }
        }

        protected override object Value
        {
            get => CellStyle.FontFamily;
            set => CellStyle.FontFamily = (string)value;
        }
    }
}

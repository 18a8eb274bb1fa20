/*
 * Clear-override action for the font size. It maps IsOverride to IsFontSizeOverride and Value to
 * FontSize. The size is stored boxed by the base class and unboxed as double on undo.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleFontSizeClearOverrideEditAction : CellStylePropertyClearOverrideEditAction
    {
        public CellStyleFontSizeClearOverrideEditAction(CellStyleContentViewModel cellStyle)
            : base(cellStyle)
        {
        }

        internal override bool IsOverride
        {
            get => CellStyle.IsFontSizeOverride;
            set => CellStyle.IsFontSizeOverride = value;
        }

        protected override object Value
        {
            get => CellStyle.FontSize;
            set => CellStyle.FontSize = (double)value;
        }
    }
}

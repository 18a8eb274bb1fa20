/*
 * Clear-override action for the font family. It maps IsOverride to IsFontFamilyOverride and Value
 * to the FontFamily string. Undo writes back the family name captured when the action was built.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleFontFamilyClearOverrideEditAction : CellStylePropertyClearOverrideEditAction
    {
        public CellStyleFontFamilyClearOverrideEditAction(CellStyleContentViewModel cellStyle)
            : base(cellStyle)
        {
        }

        internal override bool IsOverride
        {
            get => CellStyle.IsFontFamilyOverride;
            set => CellStyle.IsFontFamilyOverride = value;
        }

        protected override object Value
        {
            get => CellStyle.FontFamily;
            set => CellStyle.FontFamily = (string)value;
        }
    }
}

/*
 * Clear-override action for the font colour. It maps IsOverride to IsFontColorOverride and Value
 * to FontColor, so executing clears the override and undo restores the colour captured at
 * construction, then sets the flag.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class CellStyleFontColorClearOverrideEditAction : CellStylePropertyClearOverrideEditAction
    {
        public CellStyleFontColorClearOverrideEditAction(CellStyleContentViewModel cellStyle)
            : base(cellStyle)
        {
        }

        internal override bool IsOverride
        {
            get => CellStyle.IsFontColorOverride;
            set => CellStyle.IsFontColorOverride = value;
        }

        protected override object Value
        {
            get => CellStyle.FontColor;
            set => CellStyle.FontColor = (Color)value;
        }
    }
}

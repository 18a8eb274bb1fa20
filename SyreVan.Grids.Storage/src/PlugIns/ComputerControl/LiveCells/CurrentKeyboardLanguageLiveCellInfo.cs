/*
 * Describes the live cell that shows the keyboard language of the current window, through one
 * shared instance. It gives the cell's texts, its keyboard category and a fixed sort order, and it
 * lets the caption be edited.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl.LiveCells
{
    public class CurrentKeyboardLanguageLiveCellInfo : LiveCellInfoDefinitionBase
    {
        #region Instancing

        /// <summary>
        /// The private constructor makes this field the only instance, and it is created when the
        /// class is initialized.
        /// </summary>
        public static readonly CurrentKeyboardLanguageLiveCellInfo Instance = new CurrentKeyboardLanguageLiveCellInfo();
        private CurrentKeyboardLanguageLiveCellInfo() { }

        #endregion

        #region Overrides of LiveCellInfoDefinitionBase

        /// <summary>
        /// Sub-type identifier for this cell; it is not listed among the clock constants.
        /// </summary>
        public override string CellSubType { get { return "ComputerControl.CurrentKeyboard"; } }

        public override string DisplayName
        {
            get { return "Current keyboard language".T("Live Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return "Display the keyboard language for the current window.".T("Live Cell Types"); }
        }

        public override string LongDescription
        {
            // Same text and context as ShortDescription.
            get { return "Display the keyboard language for the current window.".T("Live Cell Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlKeyboard; }
        }

        /// <summary>
        /// Returns the same value on every read.
        /// </summary>
        public override int SortOrder
        {
            get { return 8; }
        }

        // Allows caption overrides
        public override bool IsCaptionEditable { get { return true; } }

        #endregion
    }
}

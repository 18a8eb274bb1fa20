/*
 * Describes the full-date live cell through one shared instance, with fixed texts, the Clock
 * category, a calendar picture and a caption the user cannot edit.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Clock.LiveCells
{
    public class FullDateLiveCellInfo : LiveCellInfoDefinitionBase
    {
        #region Instancing

        /// <summary>
        /// The private constructor makes this field the only instance, and it is created when the
        /// class is initialized.
        /// </summary>
        public static readonly FullDateLiveCellInfo Instance = new FullDateLiveCellInfo();
        private FullDateLiveCellInfo() { }

        #endregion

        #region Overrides of LiveCellInfoDefinitionBase

        /// <summary>
        /// Same text as ClockConstants.FullDateLiveCellID, which GetClockLiveCellID returns for
        /// DateFormatType.FullDate; keep them equal.
        /// </summary>
        public override string CellSubType { get { return "Clock.FullDate"; } }

        public override string DisplayName
        {
            get { return "Full date".T("Live Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return "Displays the current date.".T("Live Cell Types"); }
        }

        public override string LongDescription
        {
            // Same text and context as ShortDescription, and also the same text that
            // ShortDateLiveCellInfo shows.
            get { return "Displays the current date.".T("Live Cell Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Clock; }
        }

        public override ISymbol Image
        {
            // Each read builds a new LibrarySymbol from the shared calendar file.
            get { return new LibrarySymbol("[GRID3X]calendar.wmf"); }
        }

        public override bool IsCaptionEditable { get { return false; } }
        #endregion
    }
}

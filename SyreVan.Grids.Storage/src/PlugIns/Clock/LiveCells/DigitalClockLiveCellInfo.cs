/*
 * Describes the digital clock live cell through one shared instance, with fixed texts, the Clock
 * category, a clock picture and a caption the user cannot edit.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Clock.LiveCells
{
    public class DigitalClockLiveCellInfo : LiveCellInfoDefinitionBase
    {
        #region Instancing

        /// <summary>
        /// The private constructor makes this field the only instance, and it is created when the
        /// class is initialized.
        /// </summary>
        public static readonly DigitalClockLiveCellInfo Instance = new DigitalClockLiveCellInfo();
        private DigitalClockLiveCellInfo() { }

        #endregion

        #region Overrides of LiveCellInfoDefinitionBase

        /// <summary>
        /// Same text as ClockConstants.DigitalLiveCellID; GetClockLiveCellID never returns it,
        /// because it only covers date formats.
        /// </summary>
        public override string CellSubType { get { return "Clock.Digital"; } }

        public override string DisplayName
        {
            get { return "Digital clock".T("Live Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return "Displays the current time using numbers.".T("Live Cell Types"); }
        }

        public override string LongDescription
        {
            // Same text and context as ShortDescription.
            get { return "Displays the current time using numbers.".T("Live Cell Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Clock; }
        }

        public override bool IsCaptionEditable { get { return false; } }

        public override ISymbol Image
        {
            // Each read builds a new LibrarySymbol.
            get { return new LibrarySymbol( "[GRID3X]12-oclock.wmf"); }
        }
        #endregion
    }
}

/*
 * Describes the analogue clock live cell through one shared instance: its sub-type identifier, its
 * display texts, its Clock category and its picture. IsCaptionEditable is not overridden here, so
 * the base class value applies.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Clock.LiveCells
{
    public class AnalogueClockLiveCellInfo : LiveCellInfoDefinitionBase
    {
        #region Instancing

        /// <summary>
        /// The private constructor makes this field the only instance, and it is created when the
        /// class is initialized.
        /// </summary>
        public static readonly AnalogueClockLiveCellInfo Instance = new AnalogueClockLiveCellInfo();
        private AnalogueClockLiveCellInfo() { }

        #endregion

        #region Overrides of LiveCellInfoDefinitionBase

        /// <summary>
        /// Same text as ClockConstants.AnalogueLiveCellID; keep the two equal.
        /// </summary>
        public override string CellSubType { get { return "Clock.Analogue"; } }

        public override string DisplayName
        {
            get { return "Analogue clock".T("Live Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return "Displays the current time using a traditional clock face.".T("Live Cell Types"); }
        }

        public override string LongDescription
        {
            // Same sentence and context as ShortDescription, so both read alike.
            get { return "Displays the current time using a traditional clock face.".T("Live Cell Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Clock; }
        }

        public override ISymbol Image
        {
            // Each read builds a new LibrarySymbol rather than returning a cached one.
            get { return new SyreVan.Symbols.LibrarySymbol( "[GRID3X]clock.wmf"); }
        }
        #endregion
    }
}

/*
 * Describes the digital timer live cell, which shows the time remaining in numbers, as one shared
 * object made by a static field initializer. Its sub type is
 * TimerConstants.DigitalTimerLiveCellID, its short and long descriptions translate the same text,
 * its caption cannot be edited and its image is the 1-oclock symbol. Unlike the analogue timer
 * cell, it does not override Commands.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Timer;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Timer.LiveCells
{
    /// <summary>
    /// Defines the default Digital Timer live cell type.
    /// </summary>
    public class DigitalTimerLiveCellInfo : LiveCellInfoDefinitionBase
    {
        #region Singleton
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static readonly DigitalTimerLiveCellInfo Instance = new DigitalTimerLiveCellInfo();

        /// <summary>
        /// Private, so the static Instance is the only object of this type.
        /// </summary>
        private DigitalTimerLiveCellInfo()
        {
        }
        #endregion

        #region Members

        /// <see cref="LiveCellInfoDefinitionBase.CellSubType"/>
        public override string CellSubType => TimerConstants.DigitalTimerLiveCellID;

        /// <see cref="LiveCellInfoDefinitionBase.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Digital timer", "Live Cell Types");


        /// <see cref="LiveCellInfoDefinitionBase.ShortDescription"/>
        public override string ShortDescription => StringTranslator.T("Displays a timer using numbers to show the time remaining.", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.LongDescription"/>
        public override string LongDescription => StringTranslator.T("Displays a timer using numbers to show the time remaining.", "Live Cell Types");


        /// <see cref="LiveCellInfoDefinitionBase.Category"/>
        public override CommandCategory Category => CommandCategories.Timer;

        /// <see cref="LiveCellInfoDefinitionBase.IsCaptionEditable"/>
        public override bool IsCaptionEditable => false;

        /// <see cref="LiveCellInfoDefinitionBase.Image"/>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]1-oclock.wmf");
        #endregion
    }
}

/*
 * Describes the analogue timer live cell, which shows the time remaining as a pie slice, as one
 * shared object made by a static field initializer. Its sub type comes from
 * TimerConstants.AnalogueTimerLiveCellID, its short and long descriptions translate the same text
 * in the Live Cell Types context, and its caption can be edited. Its Commands list holds only the
 * start/pause toggle command; the list is built anew on each read and reads that command's
 * singleton, creating it the first time.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Timer;
using SyreVan.Symbols;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Timer.LiveCells
{
    /// <summary>
    /// Defines the default Analogue Timer live cell type.
    /// </summary>
    public class AnalogueTimerLiveCellInfo : LiveCellInfoDefinitionBase
    {
        #region Singleton
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static readonly AnalogueTimerLiveCellInfo Instance = new AnalogueTimerLiveCellInfo();

        /// <summary>
        /// Private, so the static Instance is the only object of this type.
        /// </summary>
        private AnalogueTimerLiveCellInfo()
        {
        }
        #endregion

        #region Members

        /// <see cref="LiveCellInfoDefinitionBase.CellSubType"/>
        public override string CellSubType => TimerConstants.AnalogueTimerLiveCellID;

        /// <see cref="LiveCellInfoDefinitionBase.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Analogue timer", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.ShortDescription"/>
        public override string ShortDescription => StringTranslator.T("Displays a timer using a pie slice to show the time remaining.", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.LongDescription"/>
        public override string LongDescription => StringTranslator.T("Displays a timer using a pie slice to show the time remaining.", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.Category"/>
        public override CommandCategory Category => CommandCategories.Timer;

        /// <see cref="LiveCellInfoDefinitionBase.IsCaptionEditable"/>
        public override bool IsCaptionEditable => true;

        /// <see cref="LiveCellInfoDefinitionBase.Image"/>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]timer.wmf");


        /// <see cref="LiveCellInfoDefinitionBase.Commands"/>
        public override IEnumerable<CommandDefinition> Commands => new[]
                                                                {
                                                                    StartTimerCommandDefinition.Instance
                                                                };
        #endregion
    }
}

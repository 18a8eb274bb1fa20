/*
 * Describes the start/pause indicator live cell, which shows a play or pause symbol depending on
 * whether the timer is active, as one shared object made by a static field initializer. Its sub
 * type is TimerConstants.PlayPauseLiveCellID, its caption is editable and its image is play.wmf,
 * one of the two symbols the start timer command lists. It does not override Commands.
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
    /// Defines the default play/pause indicator live cell type.
    /// </summary>
    public class PlayPauseLiveCellInfo : LiveCellInfoDefinitionBase
    {
        #region Singleton
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static readonly PlayPauseLiveCellInfo Instance = new PlayPauseLiveCellInfo();

        /// <summary>
        /// Private, so the static Instance is the only object of this type.
        /// </summary>
        private PlayPauseLiveCellInfo()
        {
        }
        #endregion

        #region Members

        /// <see cref="LiveCellInfoDefinitionBase.CellSubType"/>
        public override string CellSubType => TimerConstants.PlayPauseLiveCellID;

        /// <see cref="LiveCellInfoDefinitionBase.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Start/pause", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.ShortDescription"/>
        public override string ShortDescription => StringTranslator.T("Displays a pause or play symbol depending on whether timer is active.", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.LongDescription"/>
        public override string LongDescription => StringTranslator.T("Displays a pause or play symbol depending on whether timer is active.", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.Category"/>
        public override CommandCategory Category => CommandCategories.Timer;

        /// <see cref="LiveCellInfoDefinitionBase.IsCaptionEditable"/>
        public override bool IsCaptionEditable => true;

        /// <see cref="LiveCellInfoDefinitionBase.Image"/>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]play.wmf");
        #endregion
    }
}

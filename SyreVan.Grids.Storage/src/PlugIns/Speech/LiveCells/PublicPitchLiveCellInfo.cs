/*
 * Describes the live cell that shows the current public speech pitch, giving its subtype key,
 * translated texts, category, icon and sort order. Unlike the auto-content descriptors, the
 * caption of this cell can be edited.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech.LiveCells
{
    public class PublicPitchLiveCellInfo : LiveCellInfoDefinitionBase
    {
        /// <summary>
        /// Single eager instance; the private constructor keeps it unique.
        /// </summary>
        public static readonly PublicPitchLiveCellInfo Instance = new PublicPitchLiveCellInfo();

        private PublicPitchLiveCellInfo()
        {
        }

        public override string CellSubType => "Speech.PublicPitch";

        public override string DisplayName => StringTranslator.T("Pitch", "Live Cell Types");

        public override string ShortDescription => StringTranslator.T("Displays the current public speech pitch.", "Live Cell Types");

        public override string LongDescription => StringTranslator.T("Displays the current public speech pitch.", "Live Cell Types");

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        /// <summary>
        /// Order 20 puts pitch after volume (6) and speed (11); the pitch command uses SortIndex
        /// 21.
        /// </summary>
        public override int SortOrder => 20;

        /// <summary>
        /// Caption editing is enabled here; the auto-content cell descriptors don't override this.
        /// </summary>
        public override bool IsCaptionEditable => true;

        public override ISymbol Image => new LibrarySymbol("[GRID3X]knob.wmf");
    }
}

/*
 * Describes the live cell that shows the current public speech speed: subtype key, translated
 * texts, category, knob icon, sort order and an editable caption.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech.LiveCells
{
    public class PublicSpeedLiveCellInfo : LiveCellInfoDefinitionBase
    {
        /// <summary>
        /// Single eager instance; the private constructor keeps it unique.
        /// </summary>
        public static readonly PublicSpeedLiveCellInfo Instance = new PublicSpeedLiveCellInfo();

        private PublicSpeedLiveCellInfo()
        {
        }

        public override string CellSubType => "Speech.PublicSpeed";

        public override string DisplayName => StringTranslator.T("Speed", "Live Cell Types");

        public override string ShortDescription => StringTranslator.T("Displays the current public speech speed.", "Live Cell Types");

        public override string LongDescription => StringTranslator.T("Displays the current public speech speed.", "Live Cell Types");

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        /// <summary>
        /// Order 11 falls between volume (6) and pitch (20) and matches the speed command's
        /// SortIndex of 11.
        /// </summary>
        public override int SortOrder => 11;

        public override bool IsCaptionEditable => true;

        /// <summary>
        /// Uses the same knob icon as the pitch cell.
        /// </summary>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]knob.wmf");
    }
}

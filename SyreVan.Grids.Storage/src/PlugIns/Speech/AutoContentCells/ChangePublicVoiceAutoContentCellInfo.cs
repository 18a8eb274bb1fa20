/*
 * Describes the auto-content cell type that lists installed voices, giving its subtype key,
 * translated texts, category, icon and sort position. Paging goes through the
 * MorePublicVoicesCommandDefinition singleton, which links this cell type to that page command.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Speech.CommandDefinitions;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech.AutoContentCells
{
    public class ChangePublicVoiceAutoContentCellInfo : AutoContentInfoDefinitionBase
    {
        /// <summary>
        /// The only instance, created eagerly; the private constructor blocks any other.
        /// </summary>
        public static readonly ChangePublicVoiceAutoContentCellInfo Instance = new ChangePublicVoiceAutoContentCellInfo();

        private ChangePublicVoiceAutoContentCellInfo()
        {
        }

        public override string CellSubType => "Speech.ChangePublicVoiceAutoContent";

        public override string DisplayName => StringTranslator.T("Voice", "Auto Content Cell Types");

        public override string ShortDescription => StringTranslator.T("Display the voices on your computer.", "Auto Content Cell Types");

        /// <summary>
        /// The '\n\n' in the long text puts a blank line between the two sentences.
        /// </summary>
        public override string LongDescription => StringTranslator.T("Display the voices on your computer.\n\nActivating a cell will change the speaking voice.", "Auto Content Cell Types");

        public override string CommandDescription => StringTranslator.T("Change the speaking voice.", "Auto Content Cell Types");

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        /// <summary>
        /// Same category as the audio-device cell, but a different paging command.
        /// </summary>
        public override AutoContentPageCommandDefinition PageCommandDefinition => MorePublicVoicesCommandDefinition.Instance;

        public override ISymbol Image => new LibrarySymbol("[GRID3X]contact_6.wmf");

        /// <summary>
        /// Sort order 1 puts the voice cell ahead of the audio-device cell (4).
        /// </summary>
        public override int SortOrder => 1;
    }
}

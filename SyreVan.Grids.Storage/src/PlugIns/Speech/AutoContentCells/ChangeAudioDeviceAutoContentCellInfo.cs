/*
 * Describes the auto-content cell type that lists audio devices, supplying its subtype key,
 * translated texts, category, icon and sort position. Its paging command is the
 * MoreAudioDevicesCommandDefinition singleton, which ties cells of this type to that page command.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Speech.CommandDefinitions;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech.AutoContentCells
{
    public class ChangeAudioDeviceAutoContentCellInfo : AutoContentInfoDefinitionBase
    {
        /// <summary>
        /// The one shared descriptor; the private constructor stops any other instance from being
        /// created.
        /// </summary>
        public static readonly ChangeAudioDeviceAutoContentCellInfo Instance = new ChangeAudioDeviceAutoContentCellInfo();

        private ChangeAudioDeviceAutoContentCellInfo()
        {
        }

        /// <summary>
        /// Subtype key uses the same 'Speech.' prefix as the other speech cell types in this
        /// folder.
        /// </summary>
        public override string CellSubType => "Speech.ChangeAudioDeviceAutoContent";

        public override string DisplayName => StringTranslator.T("Audio device", "Auto Content Cell Types");

        public override string ShortDescription => StringTranslator.T("Display the available audio devices.", "Auto Content Cell Types");

        public override string LongDescription => StringTranslator.T("Display the available audio devices on your computer.\n\nActivating a cell will change the audio device used for speech.", "Auto Content Cell Types");

        public override string CommandDescription => StringTranslator.T("Change the audio device.", "Auto Content Cell Types");

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        public override AutoContentPageCommandDefinition PageCommandDefinition => MoreAudioDevicesCommandDefinition.Instance;

        /// <summary>
        /// Each read of Image builds a new LibrarySymbol.
        /// </summary>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]contact_6.wmf");

        /// <summary>
        /// Sort order 4 places this after the voice cell (1) within the same SpeechPublicVoice
        /// category.
        /// </summary>
        public override int SortOrder => 4;
    }
}

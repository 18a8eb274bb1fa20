/*
 * Describes the live cell that shows whether speak-as-you-type is on, and links it to the
 * SpeakAsYouTypeCommandDefinition singleton through Commands.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech.LiveCells
{
    public class SpeakAsYouTypeLiveCellInfo : LiveCellInfoDefinitionBase
    {
        /// <summary>
        /// Single eager instance; the private constructor keeps it unique.
        /// </summary>
        public static readonly SpeakAsYouTypeLiveCellInfo Instance = new SpeakAsYouTypeLiveCellInfo();

        private SpeakAsYouTypeLiveCellInfo()
        {
        }

        public override string CellSubType => "Speech.SpeakAsYouType";

        public override string DisplayName => StringTranslator.T("Speak as you type", "Live Cell Types");

        public override string ShortDescription => StringTranslator.T("Displays whether speak as you type is enabled.", "Live Cell Types");

        public override string LongDescription => StringTranslator.T("Displays whether speak as you type is enabled.", "Live Cell Types");

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        /// <summary>
        /// Order 9 places it between the volume (6) and speed (11) cells.
        /// </summary>
        public override int SortOrder => 9;

        /// <summary>
        /// A new one-element array is built on each read, holding that command's shared instance.
        /// </summary>
        public override IEnumerable<CommandDefinition> Commands => new[] { SpeakAsYouTypeCommandDefinition.Instance };

        public override bool IsCaptionEditable => true;

        /// <summary>
        /// Its icon file is separate from the knob and speaker icons that the other live cells use.
        /// </summary>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]speak_as_you_type.wmf");
    }
}

/*
 * Describes the live cell that shows the public speech volume and mute state. As well as the usual
 * descriptor values, it names the volume command as its linked command.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech.LiveCells
{
    public class PublicVolumeLiveCellInfo : LiveCellInfoDefinitionBase
    {
        /// <summary>
        /// Single eager instance; the private constructor keeps it unique.
        /// </summary>
        public static readonly PublicVolumeLiveCellInfo Instance = new PublicVolumeLiveCellInfo();

        private PublicVolumeLiveCellInfo()
        {
        }

        public override string CellSubType => "Speech.PublicVolume";

        public override string DisplayName => StringTranslator.T("Volume", "Live Cell Types");

        public override string ShortDescription => StringTranslator.T("Displays the current public speech volume, and whether speech is muted.", "Live Cell Types");

        public override string LongDescription => StringTranslator.T("Displays the current public speech volume, and whether speech is muted.", "Live Cell Types");

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        /// <summary>
        /// Order 6 puts volume ahead of speak-as-you-type (9), speed (11) and pitch (20).
        /// </summary>
        public override int SortOrder => 6;

        /// <summary>
        /// Each read returns a new one-element array holding the volume command singleton; the
        /// pitch and speed cells don't override Commands.
        /// </summary>
        public override IEnumerable<CommandDefinition> Commands => new[] { SpeechPublicVolumeCommandDefinition.Instance };

        /// <summary>
        /// The caption is editable, as it is for every live cell in this folder.
        /// </summary>
        public override bool IsCaptionEditable => true;

        public override ISymbol Image => new LibrarySymbol("[GRID3X]speaker_2.wmf");
    }
}

/*
 * Describes the live cell that mutes Symoji sound effects, as one shared object made by a static
 * field initializer. It gives the sub type Symoji.Mute, texts translated in the Live Cell Types
 * context, the speaker_mute symbol, a sort order of 2 and an editable caption. Its Commands list
 * holds only the Symoji mute toggle command and is built anew on each read, reading that command's
 * singleton, which creates it the first time.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Symoji.CommandDefinitions;
using SyreVan.Symbols;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Symoji.LiveCells
{
    /// <summary>
    /// Defines the Symoji plugin live cell.
    /// </summary>
    public class SymojiMuteSoundLiveCellInfo : LiveCellInfoDefinitionBase
    {
        #region Singleton
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static readonly SymojiMuteSoundLiveCellInfo Instance = new SymojiMuteSoundLiveCellInfo();

        /// <summary>
        /// Private, so Instance is the only object; unlike the command classes, this singleton
        /// comes from a field initializer, not from the first read.
        /// </summary>
        private SymojiMuteSoundLiveCellInfo()
        {
        }
        #endregion

        #region Members

        /// <see cref="LiveCellInfoDefinitionBase.CellSubType"/>
        public override string CellSubType => "Symoji.Mute";

        /// <see cref="LiveCellInfoDefinitionBase.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Mute Symoji sounds", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.ShortDescription"/>
        public override string ShortDescription => StringTranslator.T("Mute Symoji sound effects.", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.LongDescription"/>
        public override string LongDescription => StringTranslator.T("Turn off or mute Symoji sound effects.", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.Image"/>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]speaker_mute.wmf");

        /// <see cref="LiveCellInfoDefinitionBase.Category"/>
        public override CommandCategory Category => CommandCategories.Symoji;

        /// <see cref="LiveCellInfoDefinitionBase.SortOrder"/>
        public override int SortOrder => 2;

        /// <see cref="LiveCellInfoDefinitionBase.IsCaptionEditable"/>
        public override bool IsCaptionEditable => true;

        /// <see cref="LiveCellInfoDefinitionBase.Commands"/>
        public override IEnumerable<CommandDefinition> Commands => new[]
                                                                        {
                                                                            MuteSymojiSoundsCommandDefinition.Instance
                                                                        };
        #endregion
    }
}

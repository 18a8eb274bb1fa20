/*
 * Describes the live cell that shows whether the Second Screen is on or off. Its Commands list
 * holds only the Second Screen on/off toggle, and its image names the same symbol file that
 * command lists. The instance is created once in a static readonly field, and the cell's caption
 * is editable.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerSession.LiveCells
{
    using System.Collections.Generic;
    using Grid3.Common;
    using PlugIns.Framework.SpecialCells;
    using Translation;
    using Symbols;

    public class SecondScreenLiveCellInfo : LiveCellInfoDefinitionBase
    {
        public static readonly SecondScreenLiveCellInfo Instance = new SecondScreenLiveCellInfo();

        private SecondScreenLiveCellInfo()
        {
        }

        public override string CellSubType => "Settings.SecondScreenLiveCell";

        public override string DisplayName => StringTranslator.T("Second Screen", "Live Cell Types");

        public override string ShortDescription => StringTranslator.T("Displays whether the Second Screen is on or off.", "Live Cell Types");

        public override string LongDescription => StringTranslator.T("Displays whether the Second Screen is on or off.", "Live Cell Types");

        public override CommandCategory Category => CommandCategories.ComputerControl;

        public override ISymbol Image => new LibrarySymbol( "[GRID3X]partner_display_on.wmf" );

        public override int SortOrder => 0;

        public override IEnumerable<CommandDefinition> Commands => new[] { SecondScreenOnOffCommandDefinition.Instance };

        public override bool IsCaptionEditable => true;
    }
}

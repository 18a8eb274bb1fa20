/*
 * Describes the live cell that shows whether symbols are displayed on the Second Screen. It is
 * tied to exactly one command, the toggle that sets Second Screen symbols, and its image refers to
 * the same symbol file that command lists. The single instance is built eagerly in a static
 * readonly field.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerSession.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerSession.LiveCells
{
    public class ShowSymbolsSecondScreenLiveCellInfo : LiveCellInfoDefinitionBase
    {
        public static readonly ShowSymbolsSecondScreenLiveCellInfo Instance = new ShowSymbolsSecondScreenLiveCellInfo();

        private ShowSymbolsSecondScreenLiveCellInfo()
        {
        }

        public override string CellSubType => "Settings.SecondScreenSymbols";

        public override string DisplayName => StringTranslator.T("Second Screen symbols", "Live Cell Types");

        public override string ShortDescription => StringTranslator.T("Displays whether symbols are shown on Second Screen.", "Live Cell Types");

        public override string LongDescription => StringTranslator.T("Displays whether symbols are shown on Second Screen.", "Live Cell Types");

        public override CommandCategory Category => CommandCategories.ComputerControl;

        public override ISymbol Image => new LibrarySymbol("[GRID3X]second_screen_symbols_on.wmf");

        /// <summary>
        /// Order 2 sorts it after the Second Screen cell, which uses 0.
        /// </summary>
        public override int SortOrder => 2;

        /// <summary>
        /// A new array is built on each read; it holds only the shared toggle instance.
        /// </summary>
        public override IEnumerable<CommandDefinition> Commands => new[]
                                                                   {
                                                                       SetSymbolSecondScreenCommandDefinition.Instance
                                                                   };

        public override bool IsCaptionEditable => true;
    }
}

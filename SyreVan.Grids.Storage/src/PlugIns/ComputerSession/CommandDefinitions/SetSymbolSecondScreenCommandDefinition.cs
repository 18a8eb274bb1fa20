/*
 * Defines the toggle command that switches whether symbols appear on the Second Screen, as one
 * shared instance created on first use. It supplies translated name, description and indicator
 * texts. It sits in the computer control category with SortIndex 3 and lists one symbol, the same
 * file the matching live cell shows.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerSession.CommandDefinitions
{
    public class SetSymbolSecondScreenCommandDefinition : ToggleCommandDefinition
    {
        private const string SetSymbolParameterKey = "setsymbolsecondscreen";
        private static SetSymbolSecondScreenCommandDefinition _instance;

        public static SetSymbolSecondScreenCommandDefinition Instance => _instance ?? (_instance = new SetSymbolSecondScreenCommandDefinition());

        private SetSymbolSecondScreenCommandDefinition()
        {
        }

        public override string DisplayShortDescription => DisplayDescription;

        public override string ID => "Settings.SecondScreenSymbols";

        public override string DisplayName => StringTranslator.T("Set Second Screen symbols", "Settings");

        public override string DisplayDescription => StringTranslator.T("Choose to show symbols or not on your Second Screen", "Settings");
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when showing symbols on Second Screen", "Settings");

        public override CommandCategory Category => CommandCategories.ComputerControl;

        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "second_screen_symbols_on.wmf";
        }

        /// <summary>
        /// Index 3 places it after the Second Screen on/off command, which uses 1, in the same
        /// category.
        /// </summary>
        public override int SortIndex => 3;
    }
}

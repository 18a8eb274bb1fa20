/*
 * Defines the toggle command that turns the Second Screen on or off, exposed as one shared
 * instance created on first use. It is the command behind the Second Screen live cell, whose image
 * uses the same symbol file listed here. Execution is blocking single-activation, and SortIndex 1
 * puts it ahead of the symbols toggle at 3.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    using System.Collections.Generic;
    using Grid3.Common;
    using Layout.Grid3;
    using Translation;

    public class SecondScreenOnOffCommandDefinition : ToggleCommandDefinition
    {
        private static SecondScreenOnOffCommandDefinition _instance;

        public static SecondScreenOnOffCommandDefinition Instance => _instance ?? (_instance = new SecondScreenOnOffCommandDefinition());

        /// <summary>
        /// This ID is the same string as that live cell's CellSubType,
        /// "Settings.SecondScreenLiveCell".
        /// </summary>
        public override string ID => "Settings.SecondScreenLiveCell";

        public override string DisplayName => StringTranslator.T("Set Second Screen", "Settings");
        
        public override string DisplayShortDescription => StringTranslator.T("Set Second Screen on or off.", "Settings");

        public override string DisplayDescription => StringTranslator.T("Set Second Screen on or off.", "Settings");
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when Second Screen is off.", "Settings");

        public override CommandCategory Category => CommandCategories.ComputerControl;

        public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected override sealed IEnumerable<string> GetSymbolReferences( string language )
        {
            yield return "partner_display_on.wmf";
        }

        public override int SortIndex => 1;

        private SecondScreenOnOffCommandDefinition() {}
    }
}

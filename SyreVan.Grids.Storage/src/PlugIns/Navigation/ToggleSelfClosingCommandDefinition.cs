/*
 * Describes the self-closing toggle as a single instance with translated text, indicator text and
 * on and off option labels. It is flagged PreventSelfClosing, always runs as
 * SynchronousSingleActivationBlocking and names three symbol pictures.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    public class ToggleSelfClosingCommandDefinition : ToggleCommandDefinition
    {
        private static ToggleSelfClosingCommandDefinition _instance;
        public static ToggleSelfClosingCommandDefinition Instance => _instance ?? (_instance = new ToggleSelfClosingCommandDefinition());
        public override string ID => "Jump.ToggleSelfClosing";
        public override string DisplayName => StringTranslator.T("Self-closing", "Navigation");
        public override string DisplayDescription => StringTranslator.T("Turn self-closing on or off.\n\nWhen self-closing is on, activating a cell will also jump back.", "Navigation");
        public override string DisplayShortDescription => StringTranslator.T("Turn self-closing on or off.", "Navigation");
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when self-closing", "Navigation");
        public override string OnOptionText => StringTranslator.T("Self-closing on", "Navigation");
        public override string OffOptionText => StringTranslator.T("Self-closing off", "Navigation");
        public override CommandCategory Category => CommandCategories.Navigation;
        /// <summary>
        /// True means the cell holding this toggle does not close the grid itself when it is
        /// chosen, even right after self-closing has been switched on.
        /// </summary>
        public override bool PreventSelfClosing => true;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        /// <summary>
        /// Yields three names in a fixed order, where each other definition in this set yields one
        /// name or none.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "jump_selfclose.wmf";
            yield return "jump_selfclose_off.wmf";
            yield return "pin.wmf";
        }

        private ToggleSelfClosingCommandDefinition()
        {
        }
    }
}

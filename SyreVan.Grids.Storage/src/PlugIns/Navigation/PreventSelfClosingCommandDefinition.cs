/*
 * Describes a marker command whose effect lies in its flags: PreventSelfClosing is true and
 * IsValidGridCommand is false. Per its description, a self-closing grid stays open when the cell
 * holding it is chosen, while other cells still close it. It is a single instance with translated
 * text and one symbol picture, and it runs as SynchronousSingleActivationBlocking.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    public class PreventSelfClosingCommandDefinition : CommandDefinition
    {
        private static PreventSelfClosingCommandDefinition _instance;
        public static PreventSelfClosingCommandDefinition Instance => _instance ?? (_instance = new PreventSelfClosingCommandDefinition());
        public override string ID => "Jump.PreventSelfClosing";
        public override string DisplayName => StringTranslator.T("Don't self-close", "Navigation");
        public override string DisplayDescription => StringTranslator.T("The cell containing this command will not self-close the grid.  The grid will still be self-closing, so selecting another cell will self-close the grid.", "Navigation");
        public override string DisplayShortDescription => StringTranslator.T("The cell containing this command will not self-close the grid.", "Navigation");
        public override CommandCategory Category => CommandCategories.Navigation;
        /// <summary>
        /// Reports that this command is not valid as a grid command, while it still reports
        /// PreventSelfClosing as true.
        /// </summary>
        public override bool IsValidGridCommand => false;
        public override bool PreventSelfClosing => true;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "jump_selfclose_off.wmf";
        }

        private PreventSelfClosingCommandDefinition()
        {
        }
    }
}

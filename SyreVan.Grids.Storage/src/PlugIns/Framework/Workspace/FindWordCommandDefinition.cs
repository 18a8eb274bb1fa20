/*
 * Defines the find-word command as a shared instance in the workspace actions category, with
 * navigation texts, sort index 10 and one symbol file. Unlike the other commands in this set, it
 * is not a grid command, sets PreventSelfClosing and uses prolonged activation.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class FindWordCommandDefinition : CommandDefinition
    {
        private static FindWordCommandDefinition _instance;

        /// <summary>
        /// No private constructor is declared, so besides Instance the class also has a public
        /// default constructor.
        /// </summary>
        public static FindWordCommandDefinition Instance => _instance ?? (_instance = new FindWordCommandDefinition());

        public override string ID => "Action.FindWord";

        /// <summary>
        /// Texts use the "Navigation" translation context instead of "Workspace".
        /// </summary>
        public override string DisplayName => StringTranslator.T("Find word", "Navigation");

        public override string DisplayDescription => StringTranslator.T("Find the current word and show how to navigate to it.", "Navigation");

        public override string DisplayShortDescription => StringTranslator.T("Find the current word and show where it is.", "Navigation");

        public override CommandCategory Category => CommandCategories.WorkspaceActions;

        public override int SortIndex => 10;

        public override bool IsValidGridCommand => false;

        public override bool PreventSelfClosing => true;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // The only command in this set with prolonged rather than single activation.
            return CommandExecutionType.SynchronousProlongedActivation;
        }

        /// <summary>
        /// Not sealed, so a subclass may replace the symbol list.
        /// </summary>
        protected override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "zoom.wmf";
        }
    }
}

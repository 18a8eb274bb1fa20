/*
 * Describes the back-jump command as a single instance in the Navigation category, with translated
 * display text and one symbol picture. It flags itself as a jump command and as one whose cell
 * does not self-close the grid, and it always reports SynchronousSingleActivationBlocking
 * execution.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    public class JumpBackCommandDefinition : CommandDefinition
    {
        private static JumpBackCommandDefinition _instance;
        public static JumpBackCommandDefinition Instance => _instance ?? (_instance = new JumpBackCommandDefinition());
        public override string ID => "Jump.Back";
        public override bool IsJumpCommand => true;
        /// <summary>
        /// The jump definitions in this set (back, home, to grid and to keyboard) all pair this
        /// with IsJumpCommand. A cell that already jumps therefore does not also trigger the
        /// self-closing jump back.
        /// </summary>
        public override bool PreventSelfClosing => true;
        public override string DisplayName => StringTranslator.T("Back", "Navigation");
        public override string DisplayDescription => StringTranslator.T("Jump to the last grid viewed.\n\nIf you have made a bookmark, this will jump back to the bookmarked grid.", "Navigation");
        public override string DisplayShortDescription => StringTranslator.T("Jump back to the previous grid.", "Navigation");
        public override CommandCategory Category => CommandCategories.Navigation;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "jump_back.wmf";
        }

        private JumpBackCommandDefinition()
        {
        }
    }
}

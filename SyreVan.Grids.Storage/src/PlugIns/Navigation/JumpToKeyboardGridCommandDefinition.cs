/*
 * Describes the keyboard-jump command as a single instance in the Navigation category, with
 * translated text and one symbol picture. It requires KeyboardJumpTarget, where
 * JumpToGridCommandDefinition requires JumpTarget. It is flagged as a jump that does not
 * self-close the grid and always runs as SynchronousSingleActivationBlocking.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    public class JumpToKeyboardGridCommandDefinition : CommandDefinition
    {
        private static JumpToKeyboardGridCommandDefinition _instance;
        public static JumpToKeyboardGridCommandDefinition Instance => _instance ?? (_instance = new JumpToKeyboardGridCommandDefinition());
        public override string ID => "Jump.ToKeyboard";
        /// <summary>
        /// No grid parameter is declared here, so the target is not named in this command's
        /// parameters.
        /// </summary>
        public override CommandRequirement Requirement => CommandRequirement.KeyboardJumpTarget;
        public override bool IsJumpCommand => true;
        public override bool PreventSelfClosing => true;
        public override string DisplayName => StringTranslator.T("Keyboard", "Navigation");
        public override string DisplayDescription => StringTranslator.T("Jump to the keyboard grid for this grid set.", "Navigation");
        public override string DisplayShortDescription => StringTranslator.T("Jump to keyboard grid.", "Navigation");
        public override CommandCategory Category => CommandCategories.Navigation;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "keyboard.wmf";
        }

        /// <summary>
        /// Private so Instance holds the only copy.
        /// </summary>
        private JumpToKeyboardGridCommandDefinition()
        {
        }
    }
}

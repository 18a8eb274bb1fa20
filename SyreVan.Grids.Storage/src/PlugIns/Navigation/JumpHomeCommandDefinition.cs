/*
 * Describes the home-jump command as a single instance in the Navigation category. It has
 * translated text, one symbol picture, flags marking it as a jump that does not self-close the
 * grid, and a fixed SynchronousSingleActivationBlocking execution type. It declares no parameters
 * of its own, so the home grid is not named in this command's parameters.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    public class JumpHomeCommandDefinition : CommandDefinition
    {
        private static JumpHomeCommandDefinition _instance;
        public static JumpHomeCommandDefinition Instance => _instance ?? (_instance = new JumpHomeCommandDefinition());
        public override string ID => "Jump.Home";
        public override bool IsJumpCommand => true;
        public override bool PreventSelfClosing => true;
        public override string DisplayName => StringTranslator.T("Home", "Navigation");
        public override string DisplayDescription => StringTranslator.T("Jump to the home grid for this grid set.", "Navigation");
        public override string DisplayShortDescription => StringTranslator.T("Jump to home grid.", "Navigation");
        public override CommandCategory Category => CommandCategories.Navigation;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "jump_home.wmf";
        }

        /// <summary>
        /// Private so the instance from Instance is the only one.
        /// </summary>
        private JumpHomeCommandDefinition()
        {
        }
    }
}
